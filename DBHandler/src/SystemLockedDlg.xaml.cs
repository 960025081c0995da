/*
 * Code-behind for the lock window that DealWithIdle shows: it closes when its login control
 * reports a login, and its verification callback can refuse the user who tries to unlock.
 */
using System.Windows;

using DBHandler;
using Net.DalbeTor.SOLLETIX.Datapage.HelperLib;
using Net.DalbeTor.SOLLETIX.Datapage.DPUserControls.Handlers;
namespace DBHandler
{
    /// <summary>
    /// Interaction logic for SystemLockedDlg.xaml
    /// </summary>
    public partial class SystemLockedDlg : Window
    {
        public SystemLockedDlg()
        {
            InitializeComponent();
        }

        private void LoginControl_OnLogin( object Sender )
        {
            // In WPF, setting DialogResult on a window shown as a dialog closes it and hands true
            // back to the caller.
            DialogResult = true;
        }
        private bool LoginControl_OnVerifyUser(User user)
        {
            //--lower level user cannot unlock higher level user
            if (User.CurrentUser != null)
            {
                // Refuses when the user logging in has a greater Level than the current user,
                // shows the resource text named here and returns false.
                if (user.Level > User.CurrentUser.Level && user.Level != null && User.CurrentUser.Level != null)
                {
                    string strMsg = DPApplication.GetAppResource("strCannotUnlockHighLeverUser");
                    ExceptionHandler.ThrowException( strMsg, true );
                    return false;
                }
            }
            
            // With no current user, or with an equal or smaller Level, the unlock goes ahead.
            return true;
        }        
    }

    
}
