/*
 * Keeps an instance of a settings class and loads or saves it as an XML file through
 * XmlSerialization. The file is FileName.FileExtension, Setup.xml by default, in a directory built
 * from LocationType, InPath and FilePath, and that directory is created on every load and save.
 * LoadOrCreate is the usual entry point: it loads the file, or writes defaults when loading fails.
 * The non-generic base class lets callers hold wrappers of different T through one type; its own
 * methods do nothing and return false.
 */
namespace EvtaDor.Setup
{
    using System;
    using System.IO;
    using System.Xml.Serialization;

    using EvtaDor.DirsAndFiles;
    using EvtaDor.Xml;

    /// <summary>
	/// Nieco ako Setup.
    /// Trieda sa pouziva miesto jednoducheho pouzitia XMLToClass a classToXml
    /// 2017-08-17
	/// </summary>
    public class SetupWrapper
    {
        public virtual bool LoadOrCreate(bool createAsLoaded = false)
        {
            return false;
        }

        public virtual bool Load()
        {
            return false;
        }

        public virtual bool Save(XmlSerialization.EnumParams param = XmlSerialization.EnumParams.None)
        {
            return false;
        }
    }

    /// <summary>
    /// Trieda pouzita v kalkulackach v DisplayControl
    /// 2016-06-23
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class SetupWrapper<T> : SetupWrapper where T: class, new() 
	{
        /// <summary>
        /// With createDefaultNow false, Items stays null until Load or LoadOrCreate runs or Items
        /// is set.
        /// </summary>
        public SetupWrapper(bool createDefaultNow = true)
        {
            if (createDefaultNow)
            {
                t = new T();
            }
        }

        #region Vlastnosti

        /// <summary>
        /// Umiestnenie suboru setup
        /// </summary>
        public SpecialDirs.EnumLocationType LocationType { get; set; } = SpecialDirs.EnumLocationType.LocationExe;

        /// <summary>
        /// Podadresar suboru setup
        /// </summary>
        public string FilePath { get; set; } = String.Empty;

        /// <summary>
        /// Nazov suboro setup
        /// </summary>
        public string FileName { get; set; } = "Setup";

        /// <summary>
        /// Pripona suboru setup
        /// </summary>
        public string FileExtension { get; set; } = "xml";

        /// <summary>
        /// Priznak, ze bolo nacitane z suboru a nie je default
        /// </summary>
        public bool IsLoaded { get; private set; } = false;

        #endregion


        #region Vnutorne premenne

        private T t = default(T);

        /// <summary>
        /// Cesta v pripade EnumLocationType.InPath 
        /// </summary>
        [XmlIgnore]
        public string InPath { get; set; }

        /// <summary>
        /// Hlavna data setup classy
        /// </summary>
        [XmlIgnore]
        public T Items
        {
            get
            {
                return t;
            }
            set
            {
                t = value;
            }
        }
        #endregion


        #region Verejne metody

        /// <summary>
        /// Nacita zo suboru, pokial nie je, tak vytvori novy subor s defaultnym obsahom
        /// </summary>
        /// <param name="createAsLoaded"></param>
        /// <returns></returns>
        public override bool LoadOrCreate(bool createAsLoaded = false)
        {
            // After a failed Load, t already holds a new default T, so Save writes those defaults
            // to the file.
            if (!Load())
            {
                Save(XmlSerialization.EnumParams.None);
                // Without createAsLoaded the written defaults do not count as loaded.
                if (createAsLoaded) IsLoaded = true;
            }

            return IsLoaded;
        }

        /// <summary>
        /// Nacita objekt zo suboru
        /// </summary>
        /// <returns></returns>
        public override bool Load()
        {
            string fDirectory = GetDirectoryFull();
            // A null result counts as not loaded.
            t = XmlSerialization.XmlFileToClass<T>(fDirectory, FileName + "." + FileExtension);
            if (t != null)
            {
                IsLoaded = true;
            }
            else
            {
                // Load never leaves Items null; a fresh default T takes its place.
                t = new T();
            }

            // IsLoaded only ever changes to true, so after an earlier successful load this still
            // returns true when the file could not be read.
            return IsLoaded;
        }

        /// <summary>
        /// Ulozi objekt do suboru
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public override bool Save(XmlSerialization.EnumParams param = XmlSerialization.EnumParams.None)
        {
            string fDirectory = GetDirectoryFull();

            XmlSerialization.ClassToXmlFile<T>(fDirectory, FileName + "." + FileExtension, t, param);

            // Reports true whatever ClassToXmlFile did.
            return true;
        }

        #endregion


        #region Vnutorne metody

        private string GetDirectoryFull()
        {
            string fDirectory = string.Empty;
            // None, and InPath with a blank InPath, leave the directory empty. Every other
            // location, including the default LocationExe, comes from SpecialDirs.
            switch (LocationType)
            {
                case SpecialDirs.EnumLocationType.None:
                    break;
                case SpecialDirs.EnumLocationType.InPath:
                    if (!string.IsNullOrWhiteSpace(InPath))
                    {
                        fDirectory = InPath;
                    }
                    break;
                case SpecialDirs.EnumLocationType.StartUpExe:
                case SpecialDirs.EnumLocationType.ActualUserApplicationData:
                case SpecialDirs.EnumLocationType.AllUsersApplicationData:
                default:
                    fDirectory = SpecialDirs.GetDirectory(LocationType);
                    break;
            }
            if (!string.IsNullOrWhiteSpace(FilePath))
            {
                // FilePath is appended as a subdirectory, so a base directory Data with FilePath
                // Calc gives Data\Calc.
                fDirectory = Path.Combine(fDirectory, FilePath);
            }
            // Runs on every load and save, so the directory exists before the file is read or
            // written.
            Dirs.CreateIfNotExist(fDirectory);

            return fDirectory;
        }

        #endregion
    }
}
