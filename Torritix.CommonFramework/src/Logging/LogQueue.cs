/*
 * Buffers log lines in one process-wide instance and appends them to a single file in batches.
 * When queueing is enabled, Log.WriteToLog passes each message to GetInstance(path).WriteToLog. A
 * write flushes once the queue holds QueueSizeThreshold entries or SecondsBetweenFlushes have
 * passed since the last flush, and a timer and a process-exit handler flush whatever remains. All
 * state is static, so later GetInstance calls return the existing instance and use its file path,
 * whatever path they pass.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Torritix.CommonFramework.Logging {
    // Queues up log file entries up to the point that the seconds between flushes or maximum queue size is reached.
    // Designed using the Singleton pattern (http://en.wikipedia.org/wiki/Singleton_pattern).

    // Example:
    //      string logFilePath = …
    //      // private
    //      LogQueue logQueue = LogQueue.GetInstance(logFilePath);
    //      logQueue.WriteToLog(message);

    public class LogQueue {
        /// <summary>
        /// Volatile so the unlocked null check in GetInstance sees an instance published by another
        /// thread.
        /// </summary>
        private static volatile LogQueue _singletonInstance = null;
        /// <summary>
        /// Created together with the instance, and also used as the lock object for enqueueing and
        /// flushing.
        /// </summary>
        private static Queue<string> _logEntryQueue = null;
        private static string _logPath = string.Empty;
        private static uint _secondsBetweenFlushes = 5;           // default of 5 sec
        private static uint _queueSizeThreshold = 10;
        /// <summary>
        /// Start of the current batch; WriteToLog measures the elapsed time from here against
        /// SecondsBetweenFlushes.
        /// </summary>
        private static DateTime _previousFlush = DateTime.Now;
        private static object _lockObject = new object();
        private static System.Threading.Timer _flushTimer = null;

        public uint SecondsBetweenFlushes {
            get {
                return _secondsBetweenFlushes;
            }
            set {
                // Zero is ignored and the previous interval is kept; an accepted value also
                // reschedules the running timer's due time and period.
                if (value > 0) {
                    _secondsBetweenFlushes = value;
                    if (_flushTimer != null) {
                        _flushTimer.Change(TimeSpan.FromSeconds(value), TimeSpan.FromSeconds(value));
                    }
                }
            }
        }

        public uint QueueSizeThreshold {
            get {
                return _queueSizeThreshold;
            }
            set {
                if (value > 0) {
                    _queueSizeThreshold = value;
                }
            }
        }

        private LogQueue(string logPath) {
            _logPath = logPath;
            // The timer calls back on a thread-pool thread every interval, so entries that stay
            // below the size threshold still reach the file.
            _flushTimer = new System.Threading.Timer(FlushPending, null,
                TimeSpan.FromSeconds(_secondsBetweenFlushes), TimeSpan.FromSeconds(_secondsBetweenFlushes));
            AppDomain.CurrentDomain.ProcessExit += (sender, e) => FlushPending(null);
        }

        private void FlushPending(object state) {
            lock (_logEntryQueue) {
                if (_logEntryQueue.Count > 0) {
                    try {
                        Flush();
                    } catch (Exception) {
                        // Entries that were not written stay queued for the next flush.
                    }
                }
            }
        }

        ~LogQueue() {
            // Just in case this LogQueue instance goes out of scope...
            lock (_logEntryQueue) {
                Flush();
            }
        }

        private void Flush() {
            _previousFlush = DateTime.Now;

            // Opened in append mode on each flush, so the file is released between batches; if
            // opening fails, nothing is dequeued.
            using (FileStream logFile = File.Open(_logPath, FileMode.Append, FileAccess.Write))
            using (StreamWriter sw = new StreamWriter(logFile)) {
                while (_logEntryQueue.Count > 0) {
                    sw.WriteLine(_logEntryQueue.Dequeue());
                }
            }
        }

        public static LogQueue GetInstance(string logPath) {
            if (_singletonInstance == null) {
                if (logPath == null) {
                    throw new ArgumentNullException("logPath");
                }
                if (logPath.Equals(string.Empty)) {
                    throw new ArgumentException("logPath may not be empty");
                }

                FileInfo logFile = new FileInfo(logPath);

                // The file must exist before the first call; Log.WriteToLog creates it before
                // asking for the queue.
                if (!logFile.Exists) {
                    throw new FileNotFoundException("File not found", Path.GetFileName(logPath));
                }

                lock (_lockObject) {
                    if (_singletonInstance == null) {
                        _logEntryQueue = new Queue<string>();
                        _singletonInstance = new LogQueue(logPath);
                    }
                }
            }

            return _singletonInstance;
        }

        public void WriteToLog(string message) {
            lock (_logEntryQueue) {
                _logEntryQueue.Enqueue(message);

                var timeBetweenFlushes = DateTime.Now - _previousFlush;
                // With the defaults of 5 and 10, the tenth queued entry triggers an immediate
                // flush, as does any entry that arrives 5 or more seconds after the last flush.
                if (timeBetweenFlushes.TotalSeconds >= SecondsBetweenFlushes
                    || _logEntryQueue.Count >= QueueSizeThreshold) {
                    Flush();
                }
            }
        }
    }
}
