/*
 * A disposable timer meant to wrap measured code in a using block; on dispose it appends a label
 * and the elapsed time to a text file. The constructors and Dispose all check _ENABLED, which is
 * false, so as written no timing is started and nothing is written.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace TelleLio.Models.Helpers
{
    public class Performance: IDisposable
    {
        private static bool _ENABLED = false;

        protected Stopwatch sw = new Stopwatch();
        protected string additional;
        protected string label = "";
        /// <summary>
        /// Default output path, used when no file name is passed.
        /// </summary>
        protected string fileName = @"c:\temp\perf.txt";

        public Performance()
        {
            if (_ENABLED)
            {
                sw.Start();
            }
        }

        /// <summary>
        /// Chains to the parameterless constructor, which starts the clock before the fields are
        /// set. Extra words are joined with spaces, and an empty result becomes null.
        /// </summary>
        public Performance(string pFileName, string pLabel, string[] pAdd= null): this()
        {
            if (_ENABLED)
            {
                fileName = pFileName;
                label = pLabel;

                if (pAdd != null)
                {
                    additional = string.Join(" ", pAdd);
                }
                if (string.IsNullOrEmpty(additional))
                {
                    additional = null;
                }
            }
        }

        public Performance(string pLabel, string[] pAdd = null) : this()
        {
            if (_ENABLED)
            {
                label = pLabel;
                if (pAdd != null)
                {
                    additional = string.Join(" ", pAdd);
                }
                if (string.IsNullOrEmpty(additional))
                {
                    additional = null;
                }
            }
        }

        public void Dispose()
        {
            if (_ENABLED)
            {
                sw.Stop();
                // Writes one entry per dispose: the label, then "Elapsed=" with the TimeSpan, then
                // the additional text or a newline, all joined by spaces. When additional text is
                // present, it takes the place of the newline.
                File.AppendAllText(fileName, string.Join(" ", new string[] { label, string.Format("Elapsed={0}", sw.Elapsed), additional ?? Environment.NewLine }));
            }
        }
    }
}
