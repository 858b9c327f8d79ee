/*
 * Writes log text both to the console and to a log file. Each call reopens the file in append mode
 * and closes it again, so the text is on disk when the call returns. Until SetPath runs, the file
 * name is relative and resolves against the working directory; SetPath points it at
 * SSCMMigrate.log in the given folder. Any write failure is printed to the console and swallowed.
 */
using System;
using System.IO;


namespace Rollback_Changelist
{
    public class Logger
    {
        static StreamWriter m_stream = null;
        static string appPath = "";
        static string fileName = "RollbackChangelist.log";

        public static void SetPath(string path)
        {
            appPath = path;
            fileName = path + "\\SSCMMigrate.log";
            
        }
        public Logger()
        {
        }

        public static void WriteLine(String logLine)
        {

            try
            {
                Console.WriteLine(logLine);
                m_stream = new StreamWriter(fileName, true);
                m_stream.WriteLine(logLine);
                m_stream.Flush();
                m_stream.Close();
            }
            catch (Exception e)
            {
                Console.WriteLine(Convert.ToString(e));
            }
        }

        public static void Write(String logString)
        {
            try
            {
                Console.Write(logString);
                m_stream = new StreamWriter(fileName, true);
                m_stream.Write(logString);
                m_stream.Flush();
                m_stream.Close();
            }
            catch (Exception e)
            {
                Console.WriteLine(Convert.ToString(e));
            }

        }
    }
}
