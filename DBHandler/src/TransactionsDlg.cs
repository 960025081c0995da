/*
 * WPF dialog that confirms merging several transactions into one. The caller passes a selection,
 * the first entry becomes the target, and the rest make up delTransactions. After a Yes it sets
 * DialogResult to true and changes no data, leaving the caller to read TargetTransaction and
 * delTransactions.
 */
namespace DBHandler {
 using System;
 using System.Collections.Generic;
 using System.ComponentModel;
 using System.Linq;
 using System.Windows;

 using Net.DalbeTor.SOLLETIX.Datapage.HelperLib;

 /// <summary>
/// Interaction logic for TransactionsDlg.xaml
/// </summary>
 public partial class TransactionsDlg : Window, INotifyPropertyChanged {
  #region Fields (3) 

  List<Transaction> _selectedTransactions;


  Transaction _targetTransaction;
  string dlgTitle = "Transaction";

  #endregion Fields 

  #region Constructors (1) 

  public TransactionsDlg(string title, List<Transaction> selectTransactions) {
   SelectedTransactions = selectTransactions;
   // An empty list gives a null target; a null list throws here.
   TargetTransaction = SelectedTransactions.FirstOrDefault();
   DlgTitle = title;
   InitializeComponent();
  }

  #endregion Constructors 

  #region Properties (5) 

  public string DlgTitle {
   get {
    return dlgTitle;
   }
   set {
    dlgTitle = value;
    SendPropertyChanged("DlgTitle");
   }
  }
  public List<Transaction> SelectedTransactions {
   get {
    return _selectedTransactions;
   }
   set {
    _selectedTransactions = value;
    SendPropertyChanged("SelectedTransactions");
   }
  }
  public Transaction TargetTransaction {
   get {
    return _targetTransaction;
   }

   set {
    // Compared by reference, so a distinct but equal object still counts as a change.
    if(!ReferenceEquals(TargetTransaction,value)) {
     _targetTransaction = value;
     SendPropertyChanged("TargetTransaction");
    }
   }
  }
  /// <summary>
  /// Rebuilt on every read from the current target: [A, B, C] with target B gives [A, C]; if the
  /// target is not in the list, all entries are returned.
  /// </summary>
  public List<Transaction> delTransactions {
   get {
    var t = new List<Transaction>();
    foreach(var v in SelectedTransactions) {
     if(!ReferenceEquals(v,TargetTransaction)) {
      t.Add(v);
     }
    }
    return t;
   }
  }
  #endregion Properties 

  #region Methods (2) 

  // Private Methods (1) 

  void Button_Click(object sender, RoutedEventArgs e) {
   // prompt confirmation.
   var strTitle = DPApplication.GetAppResource("strMergeTransaction");
   var strNote = DPApplication.GetAppResource("strMergeNotice");
   // The notice is formatted with the space-separated names of the removed transactions first and
   // the target's name second; a null target throws here.
   var strMessage = string.Format(strNote, String.Join(" ", delTransactions.Select(p => p.DisplayName).ToArray()), TargetTransaction.DisplayName);
   // Any answer but Yes leaves the dialog open with no result.
   if(MessageBoxResult.Yes != MessageBox.Show(strMessage, strTitle, MessageBoxButton.YesNo)) 
   {
    return;
   }

   // no further update. caller sent TargetTransaction and SelectedTransactions.
   DialogResult = true;
  }

  public event PropertyChangedEventHandler PropertyChanged;
  protected void SendPropertyChanged(string propertyName) {
   if(PropertyChanged != null)
    PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
  }
  #endregion Methods 
 }
}
