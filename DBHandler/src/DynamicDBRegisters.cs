/*
 * Stores DPRegister settings in database option sets. The extension methods walk a register tree,
 * saving or loading each sub-register before the register's own values, and skip any register that
 * has no option-set type or name. RegistryDBValue keeps a single value in the global
 * "GeneralOptions" set. GeneralDBParameters is a singleton, created on first use, that holds the
 * auto-logout settings; every 5 seconds a timer reloads them on the dispatcher thread that created
 * it, so changes written to the database elsewhere show up here.
 */
namespace DBHandler {
 using System;
 using System.Linq;
 using System.Threading;

 using Net.DalbeTor.SOLLETIX.Datapage.HelperLib;

 public static class DPRegisterExtensions {
  public static void SaveToDatabase(this DPRegister register) {
   // Such a register and all its sub-registers are left untouched.
   if(register.OptionSetType == OptionSetTypes.None || string.IsNullOrEmpty(register.OptionSetName))
    return;

   var os = OptionSet.GetOptionSet(register.OptionSetName, register.OptionSetType, true);
   // If no option set comes back, neither this register nor its sub-registers are saved.
   if(os != null) {
    foreach(var r in register.SubRegisters) {
     r.SaveToDatabase();
    }

    foreach(var r in register.Values) {
     // Writes the binding value, the value as currently edited, together with its default.
     os.SetValue(r.Name, r.IBindingValue, r.IDefaultValue);
    }
   }
  }

  public static void LoadFromDatabase(this DPRegister register) {
   if(register.OptionSetType == OptionSetTypes.None || string.IsNullOrEmpty(register.OptionSetName))
    return;

   var os = OptionSet.GetOptionSet(register.OptionSetName, register.OptionSetType, true);
   if(os != null) {
    foreach(var r in register.SubRegisters) {
     r.LoadFromDatabase();
    }


    foreach(var r in register.Values) {
     // Each value is read by name, with its default passed to GetValue.
     r.IValue = os.GetValue(r.Name, r.IDefaultValue);
    }
   }
  }
 }

 public class RegistryDBValue<T> : RegistryValue<T> {
  #region Constructors (1) 

  public RegistryDBValue(DPRegister owner, string name, T defaultValue)
   : base(owner, name, defaultValue) {
  }

  #endregion Constructors 

  #region Public Methods (2) 

  public override void Save() {
   // Every RegistryDBValue, whatever its owner, shares this one set, so value names must differ
   // across owners.
   var os = OptionSet.GetOptionSet("GeneralOptions",
          OptionSetTypes.GlobalUserOption, true);
   if(os != null) {
    os.SetValue(Name, IBindingValue, IDefaultValue);
   }
  }

  public override void Load() {
   lock(_valueLocker) {
    _hasLoaded = true;
    // get from database;
    var os = OptionSet.GetOptionSet("GeneralOptions",
           OptionSetTypes.GlobalUserOption, false);
    // With no option set the default is used.
    var t = os != null?os.GetValue(Name, IDefaultValue):IDefaultValue;
    // Skipped only when a local change already equals the stored value; a local edit of true is
    // replaced when the database holds false.
    if(!IsValueChanged || !Equals(t,IValue)) {
     IBindingValue = IValue = t;
    }

   }
  }

  #endregion Public Methods 
 }

 public sealed class GeneralDBParameters : DPRegister {

  #region Fields (3) 

  /// <summary>
  /// Created by the first read of Current.
  /// </summary>
  private static GeneralDBParameters _current;

  private System.Windows.Threading.Dispatcher _dispatcher;
  private System.Timers.Timer _refreshTimer;

  #endregion Fields 

  #region Constructors (2) 

  /// <summary>
  /// Initializes a new instance of the <see cref="GeneralDBParameters"/> class.
  /// </summary>
  protected GeneralDBParameters()
   : base(null, "GeneralOption") {
   // Captures the creating thread's dispatcher; timer reloads run on it.
   _dispatcher = System.Windows.Threading.Dispatcher.CurrentDispatcher;
   Values.Add(_regAutoLogout = new RegistryDBValue<bool>(this, "AutoLogout", false));
   Values.Add(_regAutoLogoutTimeOut = new RegistryDBValue<int>(this, "AutoLogoutTimeOut",
                                     30));

   if(_refreshTimer == null) {
    // Elapsed is raised on a thread-pool thread every 5000 ms.
    _refreshTimer = new System.Timers.Timer(5000);
    _refreshTimer.Elapsed += _refreshTimer_Elapsed;
    _refreshTimer.Start();
   }

  }
  #endregion Constructors 

  #region Properties (3) 

  public static GeneralDBParameters Current {
   get {
    if(_current == null)
     _current = new GeneralDBParameters();
    return _current;
   }
  }
  private RegistryValue<bool> _regAutoLogout;
  /// <summary>
  /// Gets RegAutoLogout.
  /// </summary>
  public RegistryValue<bool> RegAutoLogout {
   get {
    return _regAutoLogout;
   }
  }
  private RegistryValue<int> _regAutoLogoutTimeOut;
  /// <summary>
  /// Gets RegAutoLogoutTimeOut.
  /// </summary>
  public RegistryValue<int> RegAutoLogoutTimeOut {
   get {
    return _regAutoLogoutTimeOut;
   }
  }
  #endregion Properties 
  #region Methods (1) 

  // Private Methods (1) 

  private void _refreshTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e) {
   try {
    // Stopped during a refresh and restarted in finally, so ticks never overlap even when a
    // refresh takes longer than 5 seconds.
    _refreshTimer.Stop();
    _dispatcher.Invoke((Action) (() => {
                  // make sure only one refresh is on going at one time.
                  if(!Monitor.TryEnter(DataPageDataContext.Current,10)) {
                   // Gives up after 10 ms; the next tick tries again.
                   return ;
                  }

                  try {
                   // A copy is iterated, so changes to Values during the loop don't break
                   // enumeration.
                   foreach(var value in Values.ToList()) {
                    value.Load();
                   }
                  } finally {
                   Monitor.Exit(DataPageDataContext.Current);
                  }

                }));
   } catch(Exception ex) {
    // Exceptions from the dispatched work come back through Invoke and are passed on here; the
    // timer still restarts.
    ExceptionHandler.ThrowException(ex);
   } finally {
    _refreshTimer.Start();
   }
  }


  #endregion Methods 
 }
}
