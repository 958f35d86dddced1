/*
 * Downloads a resource from an absolute URI with WebClient and passes the result to a callback the
 * caller supplies. The byte variant blocks the calling thread and calls back before it returns.
 * The string variant returns at once and calls back from the WebClient completion event,
 * optionally through a WPF control's dispatcher, and reports any failure as null.
 */
namespace EvtaDor.Server
{
    using System;
    using System.Net;
    using System.Windows.Controls;
    using System.Xml.Serialization;
    using EvtaDor.Delegates;

    /// <summary>
    /// Stiahnutie suboru zo servera podla Web URI.
    /// 2014-10-25
    /// </summary>
	public class FileFromServer
	{
        /// <summary>
        /// Stiahne file ako byte zo servera
        /// </summary>
        /// <param name="uri"></param>
        /// <param name="delegateOnFileDone"></param>
        /// <param name="userControl"></param>
        public static void GetFileFromServerAsBytes(string uri, DelegatesUniversal.DelegateUniversalBytesToVoid delegateOnFileDone, Control userControl)
        {
            WebClient webClient = new WebClient();
            // DownloadData blocks until the whole body is read. A relative or malformed uri makes
            // the Uri constructor throw before any request is made, and a download error goes to
            // the caller, so the callback is not reached.
            Byte[] inData = webClient.DownloadData(new Uri(uri, UriKind.Absolute));

            if (delegateOnFileDone != null)
            {
                delegateOnFileDone.Invoke(inData);
            }
            return;
        }

        /// <summary>
        /// Stiahne file ako string v async mode
        /// </summary>
        /// <param name="uri"></param>
        /// <param name="delegateOnFileDone"></param>
        /// <param name="userControl"></param>
        public static void GetFileFromServerAsString(string uri, DelegatesUniversal.DelegateUniversalStringToVoid delegateOnFileDone, Control userControl)
        {
            WebClient webClient = new WebClient();
            webClient.DownloadStringCompleted += (sender, e) =>
            {
                try
                {
                    // Reading e.Result throws when the download failed or was cancelled, which
                    // sends control to the catch.
                    string result = e.Result;

                    if (userControl == null)
                    {
                        if (delegateOnFileDone != null)
                        {
                            delegateOnFileDone.Invoke(result);
                        }
                    }
                    else
                    {
                        // With a control given, the callback is queued on that control's
                        // dispatcher, so it runs on the UI thread after this handler has returned.
                        userControl.Dispatcher.BeginInvoke(new Action(() => delegateOnFileDone?.Invoke(result)));
                    }
                }
                catch
                {
                    // Failure reaches the callback as a null string. An exception thrown by the
                    // callback in the direct branch also lands here, so the callback then runs
                    // again with null.
                    if (delegateOnFileDone != null)
                    {
                        delegateOnFileDone.Invoke(null);
                    }
                }
            };
            webClient.DownloadStringAsync(new Uri(uri, UriKind.Absolute));
        }
	}
}
