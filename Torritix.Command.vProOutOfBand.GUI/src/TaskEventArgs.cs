/*
 * Event data that carries a task id and a TaskEventType, both set in the constructor and read-only
 * afterwards.
 */
using System;

namespace Torritix.Command.vProOutOfBand.GUI
{
    public class TaskEventArgs : EventArgs
    {
        public TaskEventArgs(int taskId, TaskEventType taskEvent)
        {
            TaskID = taskId;
            Event = taskEvent;
        }

        public int TaskID { get; private set; }

        public TaskEventType Event { get; private set; }
    }
}
