using System;
using System.Collections.Generic;

namespace SELVAROData.CrossReference
{
    /// <summary>
    /// Veza barkodova i artikala koju BarCodeProcessor pravi kroz new T(); konkretnu klasu daje
    /// pozivalac biblioteke.
    /// </summary>
    public abstract class ActiveCrossReference : IDisposable
    {
        public abstract void loadBarcodeCache(int[] pIDs);

        public abstract void clearBarcodeCache();

        public abstract int? getArtikalID(string barkod);

        public abstract List<BarcodeCrossRef> findBarcodeForArtID(int artID);

        public abstract BarcodeCrossRef getBarcodeRef(string barkod);

        public abstract void Dispose();
    }
}
