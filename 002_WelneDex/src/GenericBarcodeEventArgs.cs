/*
 * Event data for a raw scanned barcode, stamped with the local time at construction; both
 * constructors set vreme, and only this class can change it.
 */
using System;

namespace WelneDex
{
    public class GenericBarcodeEventArgs : EventArgs
    {
        public DateTime? vreme { get; private set; }
        public string barkod { get; set; }

        public GenericBarcodeEventArgs()
            : base() 
        {
            this.vreme = DateTime.Now;
        }

        public GenericBarcodeEventArgs(string barkod)
            : base() 
        {
            this.vreme = DateTime.Now;
            this.barkod = barkod;
        }
    }
}
