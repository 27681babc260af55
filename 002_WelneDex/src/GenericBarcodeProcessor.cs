/*
 * Collects characters from a barcode reader. At each CR or LF it raises gotBarcode with the
 * collected text if that text is not blank, and it does no lookup. Unlike the cross-reference
 * processor, it raises the event synchronously on the thread that calls processCharacter.
 */
using System;
using System.Linq;
using System.Text;

namespace WelneDex
{
    public class GenericBarcodeProcessor : IDisposable
    {
        //statics
        private static int instanceCNT = 0;

        //data members
        public event EventHandler<GenericBarcodeEventArgs> gotBarcode;
        private bool disposing = false;
        private StringBuilder internalBuffer;

        public GenericBarcodeProcessor()
        {
            internalBuffer = new StringBuilder();
            GenericBarcodeProcessor.instanceCNT++;
        }

        public void processCharacter(char charcode)
        {
            if (charcode == '\r' || charcode == '\n')
            {
                // The event is raised before the buffer is replaced, so a handler calling
                // getBuffer sees the finished barcode, and any setBuffer it makes is lost to the
                // replacement that follows. Blank text, such as the empty buffer met at the LF of
                // a "\r\n" pair, raises nothing.
                if (validateBcode(internalBuffer.ToString()))
                    OnGotBarcode(internalBuffer.ToString());

                internalBuffer = new StringBuilder();
            }
            else
            {
                internalBuffer.Append(charcode);
            }
        }

        public void clearBuffer()
        {
            internalBuffer = new StringBuilder();
        }

        public string getBuffer()
        {
            return internalBuffer.ToString();
        }

        public void setBuffer(string p)
        {
            // Clears in place, unlike clearBuffer, which swaps in a new builder; a null argument
            // leaves the buffer empty.
            internalBuffer.Clear();
            if (p != null)
                internalBuffer.Append(p);
        }

        private bool validateBcode(string barkod)
        {
            bool ret = false;

            ret = barkod != null;
            if (ret)
            {
                ret &= barkod.Length > 0;
                ret &= barkod.Trim() != "";
            }

            return ret;
        }

        protected void OnGotBarcode(string barkod)
        {
            EventHandler<GenericBarcodeEventArgs> handler = gotBarcode;

            // Raise the event by using the () operator.
            if (handler != null)
            {
                GenericBarcodeEventArgs args = new GenericBarcodeEventArgs(barkod);
                handler(this, args);
            }
        }

        protected void GotBCCallback(IAsyncResult iar)
        {
            EventHandler<GenericBarcodeEventArgs> del = (EventHandler<GenericBarcodeEventArgs>)iar.AsyncState;
            del.EndInvoke(iar);
        }

        public void Dispose()
        {
            // Implements IDisposable. 
            // Do not make this method virtual. 
            // A derived class should not be able to override this method.
            if (!disposing)
            {
                // A second Dispose does nothing; afterwards the buffer is null, and
                // processCharacter would throw.
                disposing = true;
                internalBuffer.Clear();
                internalBuffer = null;
            }
        }

        ~GenericBarcodeProcessor()
        {
            GenericBarcodeProcessor.instanceCNT--;
        }
    }
}
