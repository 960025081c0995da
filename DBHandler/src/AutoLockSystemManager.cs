/*
 * Locks the application after a period of inactivity by showing a modal SystemLockedDlg.
 * IdleHandler asks it whether locking applies now (IsEnabled) and how long the idle period is
 * (MaxIdleInterval), and calls DealWithIdle when that period passes. One shared instance is
 * reached through Default.
 */
namespace DBHandler
{
    using System;
    using Net.DalbeTor.SOLLETIX.Datapage.HelperLib;
    using Net.DalbeTor.SOLLETIX.Datapage.DPUserControls.Handlers;

    public class AutoLockSystemManager : IdleHandler
    {
        #region private members

        /// <summary>
        /// Created by Default on first access and kept for the rest of the process.
        /// </summary>
        private static AutoLockSystemManager _default = null;
        private SystemLockedDlg _systemLockedDlg;

        #endregion

        /// <summary>
        /// Private, so Default is the only way to get an instance.
        /// </summary>
        private AutoLockSystemManager()
        {
        }
        #region Properties

        public static AutoLockSystemManager Default
        {
            get
            {
                if (_default == null)
                {
                    _default = new AutoLockSystemManager();
                }

                return _default;
            }
        }

        #endregion

        #region Override Methods

        public override void DealWithIdle()
        {
            try
            {
                // The field holds the dialog while ShowDialog blocks, so IsEnabled reports false
                // until it returns and the field is cleared.
                _systemLockedDlg = new SystemLockedDlg();
                DPApplication.ShowDialog(_systemLockedDlg);
                _systemLockedDlg = null;
            }
	        catch (Exception x)
	        {
                ExceptionHandler.ThrowException( x );
	        }
        }

        public override Boolean IsEnabled
        {
            get
            {
                // All three must hold: auto-lock is switched on, a user is logged in, and no lock
                // dialog is open.
                return  SystemOptions.Current.SystemGeneralParams.RegAutoLockSystem.Value && User.CurrentUser != null && _systemLockedDlg == null;
            }
        }

        public override double MaxIdleInterval
        {
            get
            {
                // The configured timeout value times 60, so a setting of 5 gives 300.
                return SystemOptions.Current.SystemGeneralParams.RegAutoLockSystemTimeOut.Value * 60;
            }
        }
        #endregion
    }
}
