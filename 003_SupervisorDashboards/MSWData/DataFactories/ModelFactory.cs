namespace MSWData.DataFactories
{
    public static class ModelFactory
    {
        /// <summary>
        /// Novi kontekst nad bazom iz podešavanja; pozivalac ga zatvara.
        /// </summary>
        public static MSWEntities getMSWModel()
        {
            return new MSWEntities(Preferences.connectionString);
        }
    }
}
