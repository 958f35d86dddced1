/*
 * Holds an application's descriptive, activation and validation settings in six nested groups,
 * each a plain property bag. From merges another instance into this one, field by field,
 * overwriting only where the source has a non-blank string or a non-zero flag value. Items exposes
 * the Base group as an InfoItems key/value list; it is rebuilt on every read, and ValueChanged
 * also raises its change event. The XmlSerializer import marks AddTypeInfo as excluded from XML
 * serialization, while the public groups and their properties are serialized.
 */
namespace EvtaDor.Infos
{
    using System;
    using System.Xml.Serialization;
    using EvtaDor.Security;

    /// <summary>
    /// 
    /// </summary>
    public class InfoApp
    {
        /// <summary>
        /// 
        /// </summary>
        public class InfoAppBase
        {
            /// <summary>
            /// 
            /// </summary>
            public string ProjName { get; set; }

            /// <summary>
            /// 
            /// </summary>
            public string AppNameFull { get; set; }

            /// <summary>
            /// 
            /// </summary>
            public string AppNameShort { get; set; }

            /// <summary>
            /// 
            /// </summary>
            public string AppIdent { get; set; }

            /// <summary>
            /// 
            /// </summary>
            public string ProgVer { get; set; }

            /// <summary>
            /// 
            /// </summary>
            public string System { get; set; }

            /// <summary>
            /// 
            /// </summary>
            public string Language { get; set; }
        }

        /// <summary>
        /// 
        /// </summary>
        public class InfoAppExt
        {
            /// <summary>Имя программы - для файлов. "Короткое имя+Ver_DATE+.exe"</summary>
            public string ProgName { get; set; }

            /// <summary>Целевые области (напр. "АСУТП|Систем.|ТЕХК");</summary>
            public string TargetArea { get; set; }

            /// <summary>Целевые обьекты (напр. "Трансформ.подстанц., ШУЗО, ...");</summary>
            public string TargetLocation { get; set; }
        }

        /// <summary>
        /// 
        /// </summary>
        public class InfoAppDesc
        {
            /// <summary>
            /// 
            /// </summary>
            public string Full { get; set; }

            /// <summary>
            /// 
            /// </summary>
            public string Short { get; set; }

            /// <summary>
            /// 
            /// </summary>
            public string Info { get; set; }
        }

        /// <summary>
        /// 
        /// </summary>
        public class InfoAppActivation
        {
            /// <summary>
            /// 
            /// </summary>
            public string SignKey { get; set; }

            /// <summary>
            /// 
            /// </summary>
            public string ServerAddress { get; set; }

            /// <summary>
            /// 
            /// </summary>
            public string ServerPsw { get; set; }

            /// <summary>
            /// 
            /// </summary>
            public AppActConstants.EnumAppActFlags Flags { get; set; } = AppActConstants.EnumAppActFlags.None;
        }

        /// <summary>
        /// 
        /// </summary>
        public class InfoAppValidation
        {
            /// <summary>
            /// 
            /// </summary>
            public string SignKey { get; set; }

            /// <summary>
            /// 
            /// </summary>
            public string ServerAddress { get; set; }

            /// <summary>
            /// 
            /// </summary>
            public string ServerPsw { get; set; }

            /// <summary>
            /// 
            /// </summary>
            public AppValidConstants.EnumAppValidFlags Flags { get; set; } = AppValidConstants.EnumAppValidFlags.None;
        }

        /// <summary>
        /// 
        /// </summary>
        public class InfoUserValidation
        {
            /// <summary>
            /// 
            /// </summary>
            public string SignKey { get; set; }

            /// <summary>
            /// 
            /// </summary>
            public string ServerAddress { get; set; }

            /// <summary>
            /// 
            /// </summary>
            public string ServerPsw { get; set; }

            /// <summary>
            /// 
            /// </summary>
            public UserValidConstants.EnumUserValidFlags Flags { get; set; } = UserValidConstants.EnumUserValidFlags.None;
        }

        /// <summary>
        /// Cама основа. Большинство данных отсюда
        /// </summary>
        public InfoAppBase Base = new InfoAppBase();

        /// <summary>
        /// не совсем основа, но что-то на "игрулине"
        /// </summary>
        public InfoAppExt Ext = new InfoAppExt();

        /// <summary>
        /// Как-то описыватеся для пользователя
        /// </summary>
        public InfoAppDesc Desc = new InfoAppDesc();

        /// <summary>
        /// Применятеся для активации (напр. на сервисе связи)
        /// </summary>
        public InfoAppActivation AppActivation = new InfoAppActivation();

        /// <summary>
        /// Применятеся для валидации (напр. на сервисе связи)
        /// </summary>
        public InfoAppValidation AppValidation = new InfoAppValidation();

        /// <summary>
        /// Применятеся для "проверки" текущего пользователя (разное про него) (напр. на сервисе связи)
        /// </summary>
        public InfoUserValidation UserValidation = new InfoUserValidation();

        /// <summary>
        /// 
        /// </summary>
        [XmlIgnore]
        public string AddTypeInfo { get; set; } = string.Empty;

        /// <summary>
        /// 
        /// </summary>
        public void Reset()
        {
            // Only AddTypeInfo is cleared; the six groups and the cached items list keep their
            // values.
            AddTypeInfo = string.Empty;            
        }

        /// <summary>
        /// 
        /// </summary>
        public void ValueChanged()
        {
            // Refresh runs first so that subscribers reading the list in their handler see the
            // current Base values. Refresh also creates the list when it is still null, so the
            // event call below always has an instance.
            Refresh();

            items.OnPropertyChanged();
        }

        /// <summary>
        /// 
        /// </summary>
        public IInfoItems Items
        {
            get
            {
                // The list is rebuilt from Base on every read, so callers never see stale values.
                // The same InfoItems instance is reused, so PropertyChanged handlers attached
                // earlier stay attached.
                Refresh();
                return items;
            }
        }

        /// <summary>
        /// 
        /// </summary>
        private InfoItems<string, string> items = null;

        /// <summary>
        /// 
        /// </summary>
        private void Refresh()
        {
            // The list is created lazily on first use and shows both its header and its items.
            if (items == null)
            {
                items = new InfoItems<string, string>() { ShowType = InfoItemsConst.EnumShowType.ItemShow | InfoItemsConst.EnumShowType.HeaderShow };
            }

            // Dictionary.Add throws ArgumentException on a key that already exists, so clearing
            // first is what lets a second refresh succeed.
            items.Items.Clear();

            // Only the Base group is listed; Ext, Desc and the activation and validation groups
            // are not shown. None of these keys starts with "_", so NextInfoItem keeps them as
            // visible labels. A property that is still null makes NextInfoItem return InValid for
            // that entry, because Value.ToString() throws.
            items.Items.Add("Projekt", Base.ProjName);
            items.Items.Add("Plný název", Base.AppNameFull);

            items.Items.Add("Stručný název", Base.AppNameShort);
            items.Items.Add("Ident aplikace", Base.AppIdent);
            items.Items.Add("Verze", Base.ProgVer);
            items.Items.Add("OS System", Base.System);
            items.Items.Add("Jazyk", Base.Language);
        }


















        /// <summary>
        /// 
        /// </summary>
        /// <param name="infoApp"></param>
        public void From(InfoApp infoApp)
        {
            // Merge rule: a source value that is null, empty or whitespace leaves the current
            // value untouched. For example, a source ProjName of "  " keeps the existing ProjName.
            // As a result, From can never clear a field.
            if (!string.IsNullOrWhiteSpace(infoApp.Base.ProjName))
            {
                Base.ProjName = infoApp.Base.ProjName;
            }
            if (!string.IsNullOrWhiteSpace(infoApp.Base.AppNameFull))
            {
                Base.AppNameFull = infoApp.Base.AppNameFull;
            }
            if (!string.IsNullOrWhiteSpace(infoApp.Base.AppNameShort))
            {
                Base.AppNameShort = infoApp.Base.AppNameShort;
            }
            if (!string.IsNullOrWhiteSpace(infoApp.Base.AppIdent))
            {
                Base.AppIdent = infoApp.Base.AppIdent;
            }
            if (!string.IsNullOrWhiteSpace(infoApp.Base.ProgVer))
            {
                Base.ProgVer = infoApp.Base.ProgVer;
            }
            if (!string.IsNullOrWhiteSpace(infoApp.Base.System))
            {
                Base.System = infoApp.Base.System;
            }
            if (!string.IsNullOrWhiteSpace(infoApp.Base.Language))
            {
                Base.Language = infoApp.Base.Language;
            }










            // The Ext group follows the same rule: only non-blank source strings replace the
            // current values.
            if (!string.IsNullOrWhiteSpace(infoApp.Ext.ProgName))
            {
                Ext.ProgName = infoApp.Ext.ProgName;
            }
            if (!string.IsNullOrWhiteSpace(infoApp.Ext.TargetArea))
            {
                Ext.TargetArea = infoApp.Ext.TargetArea;
            }
            if (!string.IsNullOrWhiteSpace(infoApp.Ext.TargetLocation))
            {
                Ext.TargetLocation = infoApp.Ext.TargetLocation;
            }


            // The Desc texts are merged the same way.
            if (!string.IsNullOrWhiteSpace(infoApp.Desc.Full))
            {
                Desc.Full = infoApp.Desc.Full;
            }
            if (!string.IsNullOrWhiteSpace(infoApp.Desc.Short))
            {
                Desc.Short = infoApp.Desc.Short;
            }
            if (!string.IsNullOrWhiteSpace(infoApp.Desc.Info))
            {
                Desc.Info = infoApp.Desc.Info;
            }





            // The activation settings follow the same rule. The source password is copied as plain
            // text, just like the other strings.
            if (!string.IsNullOrWhiteSpace(infoApp.AppActivation.SignKey))
            {
                AppActivation.SignKey = infoApp.AppActivation.SignKey;
            }
            if (!string.IsNullOrWhiteSpace(infoApp.AppActivation.ServerAddress))
            {
                AppActivation.ServerAddress = infoApp.AppActivation.ServerAddress;
            }
            if (!string.IsNullOrWhiteSpace(infoApp.AppActivation.ServerPsw))
            {
                AppActivation.ServerPsw = infoApp.AppActivation.ServerPsw;
            }
            // A flag value of zero, which is None, is treated as "not set" and never overwrites.
            // Any non-zero value replaces the whole current value instead of being combined with
            // it.
            if ((int)infoApp.AppActivation.Flags != 0)
            {
                AppActivation.Flags = infoApp.AppActivation.Flags;
            }






            // The validation group is merged with the same string and flag rules as the activation
            // group.
            if (!string.IsNullOrWhiteSpace(infoApp.AppValidation.SignKey))
            {
                AppValidation.SignKey = infoApp.AppValidation.SignKey;
            }
            if (!string.IsNullOrWhiteSpace(infoApp.AppValidation.ServerAddress))
            {
                AppValidation.ServerAddress = infoApp.AppValidation.ServerAddress;
            }
            if (!string.IsNullOrWhiteSpace(infoApp.AppValidation.ServerPsw))
            {
                AppValidation.ServerPsw = infoApp.AppValidation.ServerPsw;
            }
            if ((int)infoApp.AppValidation.Flags != 0)
            {
                AppValidation.Flags = infoApp.AppValidation.Flags;
            }




            // The user-validation group is merged in the same way. From does not touch AddTypeInfo
            // and does not call ValueChanged, so no PropertyChanged is raised; Items still picks
            // up the new Base values on its next read.
            if (!string.IsNullOrWhiteSpace(infoApp.UserValidation.SignKey))
            {
                UserValidation.SignKey = infoApp.UserValidation.SignKey;
            }
            if (!string.IsNullOrWhiteSpace(infoApp.UserValidation.ServerAddress))
            {
                UserValidation.ServerAddress = infoApp.UserValidation.ServerAddress;
            }
            if (!string.IsNullOrWhiteSpace(infoApp.UserValidation.ServerPsw))
            {
                UserValidation.ServerPsw = infoApp.UserValidation.ServerPsw;
            }
            if ((int)infoApp.UserValidation.Flags != 0)
            {
                UserValidation.Flags = infoApp.UserValidation.Flags;
            }
        }
    }
}
