/*
 * Appends diagnostic text to a fixed log file, flushing after each line so entries reach the file
 * right away. E writes a header with the place and a sortable timestamp, then each exception in
 * the inner-exception chain, adding the status for a WebException; S, T and D do nothing.
 */
using System;
using System.Text ;
using System.IO;
using System.Net ;

namespace CSPocketTerra
{
    public class Logger
    {
        private const string LOGFILENAME = @"My Documents\BCNav2Log.txt";
        private const bool logTime = false;

        static int m_startTicks;
        static int m_lastTicks;

        private Logger()
        {
        }

        /// <summary>
        /// Opened once when the type is first used, so new lines are added after the file's
        /// existing contents.
        /// </summary>
        static System.IO.TextWriter writer = File.AppendText(LOGFILENAME);

        private static void WriteLog(string s)
        {
            writer.WriteLine(s);
            writer.Flush();
        }

        private static void WriteException(Exception ex)
        {
            string s = ex.ToString() + ": " + ex.Message;

            WebException wex = ex as WebException;
            if (wex != null)
            {
                s = s + " " + wex.Status;
            }

            WriteLog(s);
           
            if (ex.InnerException != null)
            {
                WriteException(ex.InnerException);
            }
        }

        static StringBuilder stats;

        public static void E(Type type, string place, Exception ex)
        {
            WriteLog("Ex:" + place + DateTime.Now.ToString("s"));
            WriteException(ex);
        }

        public static void S(string label)
        {
        }

        public static void T(string label)
        {
        }

        public static void D(string label)
        {
        }

    }
}
