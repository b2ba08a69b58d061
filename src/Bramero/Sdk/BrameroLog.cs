/*
 * Collects Unity's log messages and hands each to the log output (NativeCrossLogOutput, which
 * reports errors to the SDK's analytics).
 */
using System;
using UnityEngine;

namespace Bramero.Sdk
{
    public enum LogLevel
    {
        INFO,
        WARN,
        ERROR,
    }

    public class BrameroLog : MonoBehaviour
    {
        public class LogData
        {
            public LogLevel Level;
            public string Log;
            public string Track;
        }

        private ILogOutput _output;
        private bool _logging;

        void Awake()
        {
            _output = new NativeCrossLogOutput();
            Application.logMessageReceived += OnLogMessage;
        }

        void OnDestroy()
        {
            Application.logMessageReceived -= OnLogMessage;
            _output?.Close();
            _output = null;
        }

        private void OnLogMessage(string condition, string stackTrace, LogType type)
        {
            // Messages logged while handing one on are not handed on again.
            if (_logging || _output == null) return;
            _logging = true;
            try
            {
                var level = type == LogType.Log ? LogLevel.INFO : type == LogType.Warning ? LogLevel.WARN : LogLevel.ERROR;
                _output.Log(new LogData { Level = level, Log = condition, Track = stackTrace });
            }
            catch (Exception e)
            {
                Debug.LogWarning("BrameroLog output failed: " + e.Message);
            }
            finally
            {
                _logging = false;
            }
        }
    }
}
