/*
 * Turns characters from a barcode reader into cross-reference lookups. processCharacter collects
 * characters until a CR or LF. If the text is not blank, it runs processBarCode on a thread-pool
 * thread through a delegate's BeginInvoke. barCodeDone then takes the result and raises gotBarcode
 * with it. All lookups and the barcode cache go through one T instance, which the processor
 * creates and later disposes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using SELVAROData.CrossReference;


namespace WelneDex.CrossRefProc
{
    /// <summary>
    /// Carries the result of one lookup to gotBarcode handlers; the parameterless constructor
    /// leaves BarCode null.
    /// </summary>
    public class CPEventArgs : EventArgs
    {
        public BarcodeCrossRef BarCode { get; set; }

        public CPEventArgs() : base() { }

        public CPEventArgs(BarcodeCrossRef breference) : base() 
        {
            this.BarCode = breference;
        }
    }

    public class BarCodeProcessor<T> : IDisposable 
        where T : ActiveCrossReference, new()
    {
        //statics
        private static int instanceCNT = 0;

        //this class' delegates
        private delegate BarcodeCrossRef processBarCodeDelegate(string barkod);

        //data members
        private T acer;
        /// <summary>
        /// Raised from barCodeDone on a thread-pool thread, not on the thread that fed the
        /// characters, so handlers that touch UI must marshal back themselves.
        /// </summary>
        public event EventHandler<CPEventArgs> gotBarcode;
        private bool disposing = false;
        private StringBuilder internalBuffer;

        public BarCodeProcessor()
        {
            acer = new T();
            internalBuffer = new StringBuilder();
            // The counter is static per closed generic type, so each T keeps its own count; only
            // the finalizer lowers it, Dispose does not.
            BarCodeProcessor<T>.instanceCNT++;
        }

        public void updateCache(int[] pIDs)
        {
            acer.loadBarcodeCache(pIDs);
        }

        public void clearCache()
        {
            acer.clearBarcodeCache();
        }


        public void processCharacter(char charcode)
        {
            // A reader ending with "\r\n" yields two terminators; the second finds an empty
            // buffer, which validateBcode rejects, so only one lookup starts.
            if (charcode == '\r' || charcode == '\n')
            {
                string barkod = internalBuffer.ToString();
                // The text is taken and the buffer replaced before the lookup begins, so
                // characters of the next scan go into a fresh buffer while the lookup runs.
                internalBuffer = new StringBuilder();
                processBarCodeInternal(barkod);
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
            internalBuffer.Clear();
            if (p != null)
                internalBuffer.Append(p);
        }

        public int? getArtikalID(string barkod)
        {
            int? ret = null;
            try
            {
                ret = acer.getArtikalID(barkod);
            }
            catch (Exception exc)
            {
                throw exc;
            }

            return ret;
        }

        /// <summary>
        /// Returns the first linked barcode with exactly 13 characters, else the first non-null
        /// one, else null. For example, ["12345", "1234567890123"] gives the second, while
        /// ["12345", "678"] gives "12345".
        /// </summary>
        public BarcodeCrossRef findBestBarcodeForArtID(int artID)
        {
            BarcodeCrossRef ret = null;

            if (acer != null)
            {
                List<BarcodeCrossRef> lbcr = acer.findBarcodeForArtID(artID);
                if (lbcr != null && lbcr.Count > 0)
                {
                    IEnumerable<BarcodeCrossRef> eb13 = 
                        lbcr.Where<BarcodeCrossRef>(
                        delegate(BarcodeCrossRef bkc)
                        {
                            return bkc.barkod != null && bkc.barkod.Length == 13;
                        });

                    if (eb13.Any())
                    {
                        ret = eb13.FirstOrDefault();
                    }
                    else
                    {
                        IEnumerable<BarcodeCrossRef> eb = 
                            lbcr.Where<BarcodeCrossRef>(
                            delegate(BarcodeCrossRef bkc)
                            {
                                return bkc.barkod != null;
                            }
                            );
                        if (eb.Any())
                        {
                            ret = eb.FirstOrDefault();
                        }
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// The result goes only to the caller's callback, not to gotBarcode. AsyncState is the
        /// delegate, so the callback can cast it and call EndInvoke. Blank input starts nothing,
        /// and the callback never runs.
        /// </summary>
        public void processBarCodeAsync(string barkod, AsyncCallback cb)
        {
            if (validateBcode(barkod))
            {
                processBarCodeDelegate asyncFw = processBarCode;
                asyncFw.BeginInvoke(barkod, cb, asyncFw);
            }
        }

        private void processBarCodeInternal(string barkod)
        {
            if (validateBcode(barkod))
            {
                processBarCodeDelegate asyncFw = processBarCode;
                asyncFw.BeginInvoke(barkod, new AsyncCallback(barCodeDone), asyncFw);
            }
        }

        private bool validateBcode(string barkod)
        {
            bool ret = false;

            // Rejects null, empty and whitespace-only text: "  " has Length 2 but trims to "", so
            // it fails.
            ret = barkod != null;
            if (ret)
            {
                ret &= barkod.Length > 0;
                ret &= barkod.Trim() != "";
            }

            return ret;
        }

        private void barCodeDone(IAsyncResult res)
        {
            processBarCodeDelegate del = (processBarCodeDelegate)res.AsyncState;
            // EndInvoke rethrows any exception from the lookup here, on the thread-pool thread. It is
            // caught, so a failed lookup raises no event and does not end the process.
            BarcodeCrossRef idConv;
            try
            {
                idConv = del.EndInvoke(res);
            }
            catch (Exception)
            {
                return;
            }
            OnGotBarcode(idConv);
        }

        public BarcodeCrossRef processBarCode(string barkod)
        {
            BarcodeCrossRef ret = null;
            ret = acer.getBarcodeRef(barkod);
            return ret;
        }

        protected void OnGotBarcode(BarcodeCrossRef bcref)
        {
            // Copying the event to a local keeps a handler removed on another thread between the
            // check and the call from causing a null call.
            EventHandler<CPEventArgs> handler = gotBarcode;

            // Raise the event by using the () operator.
            if (handler != null)
            {
                CPEventArgs args = new CPEventArgs(bcref);
                handler(this, args);
            }
        }

        protected void GotBCCallback(IAsyncResult iar)
        {
            EventHandler<CPEventArgs> del = (EventHandler<CPEventArgs>)iar.AsyncState;
            del.EndInvoke(iar);
        }

        public void Dispose()
        {
            // Implements IDisposable. 
            // Do not make this method virtual. 
            // A derived class should not be able to override this method.
            if (!disposing)
            {
                // Set first so a second Dispose call does nothing. Afterwards the buffer is null,
                // so processCharacter or the buffer methods would throw NullReferenceException.
                disposing = true;
                internalBuffer.Clear();
                internalBuffer = null;
                acer.Dispose();
            }
        }

        ~BarCodeProcessor()
        {
            BarCodeProcessor<T>.instanceCNT--;
        }
    }
}
