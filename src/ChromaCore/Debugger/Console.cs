using UnityEngine;
using TMPro;
namespace ChromaCore.Debugger
{
    public class Console : MonoBehaviour
    {
        /// <summary>
        /// Static, so the log text carries over between console instances and scenes.
        /// </summary>
        static string myLog = ""; //Log
        public bool show; //Toggle console
        private string output; //last output
        private string stack; //stacktrace of last log
        public GameObject console;
        public TMP_Text text;

        private void Update()
        {
            text.text = myLog;
            if (show)
            {
                console.SetActive(true);
            }
            else
            {
                console.SetActive(false);
            }
        }

        void OnEnable() //Detect debug.log messages on activation
        {
            Application.logMessageReceived += Log;
        }

        void OnDisable() //Remove debug.log detection on exit
        {
            Application.logMessageReceived -= Log;
        }

        /// <summary>
        /// Keeps only the message, not the stack or type. Once the log passes 5000 characters it is
        /// cut to the last 4000, which can start in the middle of a line.
        /// </summary>
        public void Log(string logString, string stackTrace, LogType type) //Action of debug.log
        {
            output = logString;
            stack = stackTrace;
            myLog = myLog + "\n" + output; //Log last output into myLog (console content)
            if (myLog.Length > 5000) //Clean logs
            {
                myLog = myLog.Substring(myLog.Length - 4000);
            }
        }

    }
}
