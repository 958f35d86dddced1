/*
 * Plain generic key and value pair returned by extra-line parsing callbacks.
 */
using System.Windows;
using System.Security;
using System.Windows.Controls;
using EvtaDor.Delegates;

namespace EvtaDor.Collections
{
    public class KeyAndValue<T, U>
    {
        public T Key;
        public U Value;
    }
}
