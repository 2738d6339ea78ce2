using System.Collections.Generic;
using Valsano.Common;

namespace Valsano.Core.Managers
{
    /// <summary>
    /// Holds the signed-in runner and UI selection for the current app session.
    /// </summary>
    public class ValsanoSessionManager : IValsanoSessionManager
    {
        #region Fields

        private readonly IValsanoUserManager _userManager;
        private readonly ICacheManager _cacheManager;
        private bool _hasSession;

        #endregion Fields

        #region Constructors

        public ValsanoSessionManager(IValsanoUserManager userManager, ICacheManager cacheManager)
        {
            _userManager = userManager;
            _cacheManager = cacheManager;
            // Starts with an empty runner rather than null; ResumeSession treats it as no session
            // until NewSession is called.
            ClearSession();
        }

        #endregion Constructors

        #region Properties

        public ValsanonerDetailed SignedInValsanoner { get; private set; }

        public int SelectedEventNumber { get; set; }

        public IEnumerable<LocationTag> MapTags { get; set; }

        #endregion Properties

        #region Methods

        #region Public methods

        public void ResumeSession()
        {
            if ((SignedInValsanoner == null || !_hasSession) && _userManager.ActiveUser != null)
            {
                var valsanoner = _cacheManager.GetItem<CachedValsanoner>(_userManager.ActiveUser.Barcode);
                if (valsanoner != null)
                {
                    // Restores from the cache keyed by the active user's barcode; nothing changes
                    // if no entry exists.
                    NewSession(valsanoner.Valsanoner);
                }
            }
        }

        public void NewSession(ValsanonerDetailed valsanonerDetailed)
        {
            SignedInValsanoner = valsanonerDetailed;
            _hasSession = true;

            // Update the user name if it was first or last name blank before, so we always have some sort of a name within the session for the current user
            _userManager.UpdateUserNameIfChanged(_userManager.ActiveUser.Name, SignedInValsanoner.Name, _userManager.ActiveUser.Barcode);
        }

        public void ClearSession()
        {
            // Resets to empty objects so readers need not handle null.
            SignedInValsanoner = new ValsanonerDetailed();
            _hasSession = false;
            SelectedEventNumber = 0;
            MapTags = new List<LocationTag>();
        }

        #endregion Public methods

        #endregion Methods
    }
}
