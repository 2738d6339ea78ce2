using System;
using Microsoft.AppCenter.Crashes;
using Valsano.Common;
using Valsano.Data;

namespace Valsano.Core.Managers
{
    /// <summary>
    /// Loads settings once at construction and pushes the units setting into TimeParser.
    /// </summary>
    public class ValsanoSettingsManager : IValsanoSettingsManager
    {
        #region Fields

        private readonly IStorage _storage;

        #endregion Fields

        #region Constructors

        public ValsanoSettingsManager(IStorage storage)
        {
            _storage = storage;
            Settings = LoadSettingsFromStorage();

            // Apply the settings at the start of a session - managed function
            // rather than directly accessing the Settings as it should not be changeable
            // without saving.
            TimeParser.UnitsOfMeasure = Settings.UnitsOfMeasure;
        }

        #endregion Constructors

        #region Properties

        public Settings Settings { get; private set; }

        #endregion Properties

        #region Methods

        #region Private Methods

        private Settings LoadSettingsFromStorage()
        {
            try
            {
                var settings = _storage.Load<Settings>(Filename.Settings);
                return settings;
            }
            catch (Exception ex)
            {
                // A load failure is reported, then defaults are used so startup continues.
                Crashes.TrackError(ex);

                // No settings, no problem...
                return new Settings();
            }
        }

        #endregion Private Methods

        #region Public Methods

        public void Save()
        {
            try
            {
                // Apply the settings at the start of a session - managed function
                // rather than directly accessing the Settings as it should not be changeable
                // without saving.
                TimeParser.UnitsOfMeasure = Settings.UnitsOfMeasure;
                _storage.Save(Settings, Filename.Settings);
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        #endregion Public Methods

        #endregion Methods
    }
}
