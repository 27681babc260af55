namespace MSWData.Performanse
{
    /// <summary>
    /// Vrsta aktivnosti operatera.
    /// </summary>
    public enum PTipoviAktivnosti
    {
        SR
    }

    /// <summary>
    /// Vrsta terminala na kome je aktivnost rađena.
    /// </summary>
    public enum PTipoviTerminala
    {
        CS
    }
}
