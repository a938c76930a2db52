/*
 * Runs a checker program from the check folder and reads its console output. If that output
 * contains "successfully.", it takes the File1 value from the FW_Update section of CallTpmBat.ini;
 * otherwise it takes File2. It then launches the named file from the base directory. Each run's
 * outcome is left as OK.txt or NG.txt beside the executable.
 */
using System;
using System.Linq;
using System.Text;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.IO;

namespace CallTpmBat
{
    class Program
    {
        [DllImport("kernel32", EntryPoint = "GetPrivateProfileString", CharSet = CharSet.Unicode)]
        public static extern int GetPrivateProfileString(
            string section,
            string key,
            string def,
            StringBuilder retStr,
            int bufferSize,
            string filePath
        );

        static void Main(string[] args)
        {
            string path=AppDomain.CurrentDomain.BaseDirectory;
            // Earlier result files are deleted first so a leftover OK.txt or NG.txt is not read as
            // this run's outcome.
            if (File.Exists(path + "OK.txt"))
                File.Delete(path + "OK.txt");
            
            if (File.Exists(path + "NG.txt"))
                File.Delete(path + "NG.txt");

            if (!File.Exists(path + "check\\T4TPM2.exe"))
            {
                WriteLog(path+"NG.txt","Cannot Find T4TPM2.exe");
                return;
            }
                
            Process pr = new Process();
            pr.StartInfo.FileName = path + "check\\T4TPM2.exe";
            //指定啟動程序的參數    
            pr.StartInfo.Arguments = "-flagcheck \"" + path + "check\\flagchk.txt\"";
            //關閉Shell的使用 
            pr.StartInfo.UseShellExecute = false;
            //重新導向標準輸出  
            pr.StartInfo.RedirectStandardOutput = true;
            pr.Start();
            //讀取標準輸出   
            string output = pr.StandardOutput.ReadToEnd();
            pr.WaitForExit();
            pr.Close();

            // The 255-character buffer caps the value read, so longer ini values are cut short.
            StringBuilder temp = new StringBuilder(255);
            string section1 = "FW_Update";
            string key1 = "File1";
            string key2 = "File2";
            // "null" comes back when the key is missing, and Update treats it as a failure.
            string def = "null";
            // Any other output, including empty output, selects File2.
            if (output.Contains("successfully."))
            {
                Console.WriteLine("Check successfully.");
                GetPrivateProfileString(section1, key1, def, temp, 255, path + "CallTpmBat.ini");
            }
            else
            {
                Console.WriteLine("Check fail.");
                GetPrivateProfileString(section1, key2, def, temp, 255, path + "CallTpmBat.ini");
            }
            Update(path, temp.ToString());
        }

        private static void WriteLog(string path,string log)
        {
            // This constructor overwrites an existing file rather than appending to it.
            StreamWriter sw = new StreamWriter(path);
            sw.Write(log);
            sw.Close();
        }
 
        private static void Update(string path,string filename)
        {
            // An empty string means the key exists but has no value.
            if (filename == "null" || filename=="")
            {
                WriteLog(path + "NG.txt", "Cannot read the file from CallTpmBat.ini");
                return;
            }
            if (File.Exists(path + filename))
            {
                Console.WriteLine("Call " + path + filename);
                Process pr2 = new Process();
                pr2.StartInfo.FileName = path + filename;
                //關閉Shell的使用 
                pr2.StartInfo.UseShellExecute = false;
                pr2.Start();
                // Close does not wait for the launched program, so OK.txt records only that it
                // started, not that it succeeded.
                pr2.Close();

                WriteLog(path + "OK.txt", "OK");
            }
            else
            {
                WriteLog(path + "NG.txt", "Cannot Find " + filename);
                return;
            }      
        }
    }
}
