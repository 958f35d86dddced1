using System;
using System.Collections.Generic;

namespace EvtaDor.Collections
{
    /// <summary>
    /// Hands out source items in random order, each once per round; the call after a round ends
    /// starts a new one from the whole source.
    /// </summary>
    public class RandomCollection<T>                // práce s náhodným kašírovaným generováním
    {
        List<T> source = null;
        List<T> actual = new List<T>();
        T last;
        Random random = new Random ();
        bool reload = true;

        public RandomCollection (bool reload = true)
        {
            this.reload = reload;
        }

        public List<T> Source
        {
            get { return source; }
            set {
                source = value;
                // Setting Source restarts the round.
                actual.Clear();
            }
        }

        /// <summary>
        /// False before the first Next and right after a round ends, although Next would then begin
        /// a new round.
        /// </summary>
        public bool HasNext { get { return (actual.Count > 0); } }
        
        public T Next() 
        {
            if (source == null) {
                return default(T);
            }

            if (actual.Count == 0) { 
                actual.AddRange(source);
            }

            T res = actual[random.Next(actual.Count)];
            // Redraws while the pick equals the previous one, so a new round never starts with the
            // item that ended the last. Skipped when only copies of the last item remain.
            while (actual.Exists(t => !t.Equals(last)) && res.Equals(last)) {                     // had there more than one element in source list => then select while no the same as last
                res = actual[random.Next(actual.Count)];
            }

            // Remove takes the first equal item, so each duplicate in the source is handed out
            // separately.
            actual.Remove(res);
            last = res;

            return res;
        }

        public void Reload()
        {
            actual.Clear ();
            // Source must not be null here.
            actual.AddRange (source);
        }

        public void Clear()
        {
            actual.Clear();
            source = null;
        }

        public bool IsReady { get { return (source != null); } }

        public void AddToSourceList (T t)
        {
            if (source == null) {
                source = new List<T>();
            }
            // The running round is unchanged; added items appear from the next refill.
            source.Add(t);
        }

    }   // of class RandomCollection<T>
}
