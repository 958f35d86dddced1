/*
 * Turns the callback-based operations of the base class into awaitable tasks. Each method creates
 * a TaskCompletionSource, passes a callback that completes it, and returns its Task at once. The
 * task finishes only when the base class invokes that callback.
 */
namespace EvtaDor.Server
{
    using System.Threading.Tasks;
    using EvtaDor.Delegates;

    /// <summary>
    /// Wrapper k pristupu k suborom na server pomocou http komando GET a POST,
    /// podpora synchronneho a async spracovania, pociatky wrapra v HttpServeDirAndFile
    /// 2016-10-10
    /// </summary>
	public class FileStorageServer : HttpServeDirAndFileUtils, IFileStorage
	{
        #region Konstruktory
        public FileStorageServer(string baseAddress) : base(EnumStorageLocation.ServerFiles, baseAddress)
        {

        }

        #endregion

        #region

        /// <summary>
        /// So servera pros nam data, ocakavame ze su to retazce
        /// </summary>
        /// <param name="action"></param>
        /// <returns></returns>
        public Task<string> ActionSpecial(HttpServeDirAndFileUtils.EnumServerAction action)
        {
            TaskCompletionSource<string> task = new TaskCompletionSource<string>();

            // Requests text data for the given action. The callback receives the server output as
            // an object and completes the task.
            Start(action, EnumDataType.Text, null, null, null, null, (object outObject, object obj) =>
              {
                  try
                  {
                      // A null output gives null. An output that is not a string fails the cast,
                      // so the task completes with null instead.
                      task.SetResult((string)outObject);
                  }
                  catch
                  {
                      task.SetResult(null);
                  }
              }, 
              EnumOtherParams.None);

            return task.Task;
        }

        public Task<int> StoreFileAsText(string path, string name, string data, bool apend = false, HttpServeDirAndFileUtils.EnumOtherParams paramsOthers = EnumOtherParams.None)
        {
            TaskCompletionSource<int> task = new TaskCompletionSource<int>();

            this.FileStoreAsText(path, name, data, (statusOut, tagOut) =>
            {
                // The status arrives boxed and is unboxed to int, which becomes the task's result.
                task.SetResult((int)statusOut);
            }, null, apend, paramsOthers);

            return task.Task;
        }

        #endregion
    }
}
