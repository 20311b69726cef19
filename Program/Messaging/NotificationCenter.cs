/*
 * Lazily created singleton that broadcasts two app events: execution stopping, and a dialog being
 * shown or hidden. Each Post method raises its event only when a handler is attached, so posting
 * with no subscribers does nothing. DialogEventArgs carries whether the dialog is showing and its
 * type.
 */
using System;

namespace Messaging
{
    public class NotificationCenter
    {
        public class DialogEventArgs : EventArgs
        {
            public bool Showing;
            public Managers.DialogType DialogType;
        }

        private static NotificationCenter instance = null;
        public static NotificationCenter Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new NotificationCenter();
                }
                return instance;
            }
        }

        public event EventHandler ExecutionWasStopped;
        public event EventHandler<DialogEventArgs> DialogChangedState;

        public void PostExecutionWasStopped()
        {
            if (this.ExecutionWasStopped != null)
            {
                this.ExecutionWasStopped(this, EventArgs.Empty);
            }
        }

        public void PostDialogChangedState(bool showing, Managers.DialogType dialogType)
        {
            if (this.DialogChangedState != null)
            {
                this.DialogChangedState(this, new DialogEventArgs { Showing = showing, DialogType = dialogType });
            }
        }
    }
}
