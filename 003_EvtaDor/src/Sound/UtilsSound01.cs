/*
 * Plays an audio file through one shared static MediaPlayer. A new call reopens that player,
 * replacing whatever it was playing.
 */
using System;
using System.IO;
using System.Windows.Media;

namespace EvtaDor.Sound
{
    public class UtilsSound01
    {
        #region MemberVars
        static MediaPlayer mplayer = new MediaPlayer();
        #endregion

        #region Methods

        /// <summary>
        /// Přehraje zadaný soubor filepathname
        /// </summary>
        /// <param name="filePathName"></param>
        public static void PlaySound(string filePathName)
        {
            if (string.IsNullOrWhiteSpace(filePathName))
                return;

            try
            {
                if (File.Exists(filePathName))
                {
                    // The Uri needs an absolute path. Blank, missing or failing paths are ignored
                    // silently, with no error reported.
                    mplayer.Open(new Uri(filePathName, UriKind.Absolute));
                    mplayer.Play();
                }
            }
            catch
            {
            }
        }

        #endregion


    }
}
