/*
 * Groups a transaction's configuration, tags, PIN pad and logger, forwards a cancel event to the
 * PIN pad, and releases the PIN pad on disposal.
 */
using System;

namespace EvviZo.Class
{
    public class CTETxnObject : IDisposable
    {
        public CTEConfig ConfigObj;
        public Tags TagsObj;
        public Interface.IPINPad PINPadObj;
        public Logger.Logger Log;

        public CTETxnObject()
        {
        }

        public CTETxnObject(CTEConfig configObj, Tags tagsObj)
        {
            this.ConfigObj = configObj;
            this.TagsObj = tagsObj;
        }

        /// <summary>
        /// Fits the EventHandler signature for event subscription; does nothing while no PIN pad is
        /// set.
        /// </summary>
        public void Cancel(object sender, EventArgs e)
        {
            if (this.PINPadObj != null)
            {
                this.PINPadObj.Cancel();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Clearing the field after disposal makes a second Dispose call skip the PIN pad.
                if (this.PINPadObj != null)
                {
                    this.PINPadObj.Dispose();
                    this.PINPadObj = null;
                }
            }
        }
    }
}
