using System;

namespace BasicUtils.Interfaces
{
    /// <summary>
    /// Kontrola koja javlja da njen prikaz treba zatvoriti.
    /// </summary>
    public interface ISignalClosing
    {
        event EventHandler ClosingSignal;
    }
}
