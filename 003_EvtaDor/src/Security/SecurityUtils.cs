/*
 * Posts a command and its XML payload to a server as the multipart form fields Ident, Password,
 * Action and Data. The text reply becomes either the returned payload or one of four exception
 * types that callers map to error codes.
 */
namespace EvtaDor.Security
{
    using System;
    using System.Net;
    using System.Net.Http;
    using System.Text;
    using System.Threading.Tasks;

    public class SecurityUtils
    {
        public static async Task<string> ServerSendReceieive(string servAddress, string servIdent, string servPsw, string servCmd, string servData)
        {
            HttpClient httpClient = new HttpClient();
            // Sends the body at once instead of waiting for a 100-continue response.
            httpClient.DefaultRequestHeaders.ExpectContinue = false;

            MultipartFormDataContent data = new MultipartFormDataContent();

            data.Add(new StringContent(servIdent), "Ident");
            data.Add(new StringContent(servPsw), "Password");
            data.Add(new StringContent(servCmd), "Action");
            data.Add(new ByteArrayContent(Encoding.UTF8.GetBytes(servData)), "Data");

            HttpResponseMessage response;

            try
            {
                response = await httpClient.PostAsync(servAddress, data);

                if (!response.IsSuccessStatusCode)
                    throw new ServSecWWWException();
            }
            catch (ServSecWWWException)
            {
                // Rethrown as is, so a bad status is not rewrapped as ServSecWebException by the
                // catch below.
                throw;
            }
            catch
            {
                throw new ServSecWebException();
            }

            string xmlInStr;

            try
            {
                xmlInStr = await response.Content.ReadAsStringAsync();
            }
            catch
            {
                throw new ServSecSerException();
            }

            // The reply is URL-decoded and trimmed of spaces and line breaks before the markers
            // are checked.
            xmlInStr = WebUtility.UrlDecode(xmlInStr);
            xmlInStr = xmlInStr.Trim(' ', '\n', '\r');

            if (xmlInStr.StartsWith("DoneERR"))
            {
                int posStart = xmlInStr.IndexOf("(") + 1;
                int posEnd = xmlInStr.IndexOf(")", posStart);

                // The text between the first brackets becomes ErrStr; for example "DoneERR(InPsw)"
                // gives "InPsw".
                string result = xmlInStr.Substring(posStart, posEnd - posStart);

                throw new ServSecErrException() { ErrStr = result };
            }
            else if (xmlInStr.EndsWith("DoneOK"))
            {
                // Drops the six characters of "DoneOK"; a reply with neither marker is returned
                // unchanged.
                xmlInStr = xmlInStr.Substring(0, xmlInStr.Length - 6);
            }

            return xmlInStr;
        }
    }

    public class ServSecWWWException : Exception
    { }

    public class ServSecWebException : Exception
    { }

    public class ServSecSerException : Exception
    { }

    public class ServSecErrException : Exception
    {
        public string ErrStr { get; set; } = string.Empty;
    }
}
