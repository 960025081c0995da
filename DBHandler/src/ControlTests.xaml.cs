/*
 * A WPF dialog that edits the control-test settings held in
 * SPCCalculationParameters.Current.ControlTestParams. On construction RefreshDlg copies each
 * register's BindingValue into bindable properties and unpacks two ten-bit masks into the
 * Individual and Subgroup checkbox columns. SetValue checks the entries and writes them back,
 * repacking the checkboxes through GetIndividualMask and GetSubgroupMask. The Save, Default and OK
 * buttons first update a DialogButtonsStatusManager and then call Save, Default or Submit on the
 * parameter object. Closing the window without a true DialogResult calls Cancel on it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Forms;
using System.ComponentModel;
using WF = System.Windows.Forms;

using Net.DalbeTor.SOLLETIX.Datapage.HelperLib;

namespace DBHandler
{
   /// <summary>
   /// Control Tests Dialog: Custom tests extensions for Shewart control charts.
   /// </summary>
   public partial class ControlTests : Window, INotifyPropertyChanged
   {         
      /// <summary>
      /// Assigned only after the first RefreshDlg, so change handlers that run before the
      /// assignment see null, which is why Elements_Changed checks it.
      /// </summary>
      private DialogButtonsStatusManager _buttonManager;

      /// <summary>
      /// Order matters: the controls must exist before RefreshDlg fills them, and the button
      /// manager is built last from the buttons created by InitializeComponent.
      /// </summary>
      public ControlTests()
      {
         InitializeComponent();
         
         //Set the default data
         RefreshDlg();

         // Set the initial Button status
         _buttonManager = new DialogButtonsStatusManager(new DialogButtonsStatusManager.DialogButton(btnSave, DialogButtonsStatusManager.FunctionName.Save), new DialogButtonsStatusManager.DialogButton(btnDefault, DialogButtonsStatusManager.FunctionName.Default), new DialogButtonsStatusManager.DialogButton(btnOK, DialogButtonsStatusManager.FunctionName.OK));

         //Update the cache when closed
         this.Closed += (sender, e) =>
         {
            // Only btnOK_Click sets DialogResult to true, so every other way of closing calls
            // Cancel on the parameters, including closing after Save.
            if (!(DialogResult.HasValue && DialogResult.Value)) //Not saved
            {
               SPCCalculationParameters.Current.ControlTestParams.Cancel();
            }
         };
      }

      #region Dlg Operations

      /// <summary>
      /// Pulls the current register values into the properties, and each setter raises
      /// PropertyChanged. It is called at construction and again after Default resets the
      /// registers.
      /// </summary>
      private void RefreshDlg()
      {
         //Anomaly test
         T0 = SPCCalculationParameters.Current.ControlTestParams.RegT0.BindingValue;

         //Overly sensitive test
         T1 = SPCCalculationParameters.Current.ControlTestParams.RegT1.BindingValue;
         Of1 = SPCCalculationParameters.Current.ControlTestParams.RegOf1.BindingValue;

         //Sensitivity test
         T2 = SPCCalculationParameters.Current.ControlTestParams.RegT2.BindingValue;
         Of2 = SPCCalculationParameters.Current.ControlTestParams.RegOf2.BindingValue;

         //Shift test
         T3 = SPCCalculationParameters.Current.ControlTestParams.RegT3.BindingValue;
         T4 = SPCCalculationParameters.Current.ControlTestParams.RegT4.BindingValue;
         T5 = SPCCalculationParameters.Current.ControlTestParams.RegT5.BindingValue;
         T6 = SPCCalculationParameters.Current.ControlTestParams.RegT6.BindingValue;

         //Noise test
         T7 = SPCCalculationParameters.Current.ControlTestParams.RegT7.BindingValue;
         T8 = SPCCalculationParameters.Current.ControlTestParams.RegT8.BindingValue;

         //Configuration for individual untit
         int maskIndividual = SPCCalculationParameters.Current.ControlTestParams.RegMaskInd.BindingValue;
         // One ten-slot buffer holds the unpacked bits and is reused for the subgroup mask below.
         int[] elementInd = new int[10];

         // Takes the lowest bit and then shifts right, ten times, so slot i holds bit i. For
         // example, a mask of 5 (binary 101) gives slots 1,0,1,0,… and checks boxes 1 and 3. Bits
         // above the tenth are not read.
         for (var i = 0; i < 10; i++)
         {
            elementInd[i] = maskIndividual & 1;
            maskIndividual = maskIndividual >> 1;
         }
         Individual_1CheckBox.IsChecked = Convert.ToBoolean(elementInd[0]);
         Individual_2CheckBox.IsChecked = Convert.ToBoolean(elementInd[1]);
         Individual_3CheckBox.IsChecked = Convert.ToBoolean(elementInd[2]);
         Individual_4CheckBox.IsChecked = Convert.ToBoolean(elementInd[3]);
         Individual_5CheckBox.IsChecked = Convert.ToBoolean(elementInd[4]);
         Individual_6CheckBox.IsChecked = Convert.ToBoolean(elementInd[5]);
         Individual_7CheckBox.IsChecked = Convert.ToBoolean(elementInd[6]);
         Individual_8CheckBox.IsChecked = Convert.ToBoolean(elementInd[7]);
         Individual_9CheckBox.IsChecked = Convert.ToBoolean(elementInd[8]);
         Individual_10CheckBox.IsChecked = Convert.ToBoolean(elementInd[9]);

         //Configuration for Sunbgroup unit
         int maskSubgroup = SPCCalculationParameters.Current.ControlTestParams.RegMaskSub.BindingValue;
         
         // Overwrites all ten slots of the same buffer, so nothing from the individual mask
         // carries over.
         for (var i = 0; i < 10; i++)
         {
            elementInd[i] = maskSubgroup & 1;
            maskSubgroup = maskSubgroup >> 1;
         }
         Subgroup_1CheckBox.IsChecked = Convert.ToBoolean(elementInd[0]);
         Subgroup_2CheckBox.IsChecked = Convert.ToBoolean(elementInd[1]);
         Subgroup_3CheckBox.IsChecked = Convert.ToBoolean(elementInd[2]);
         Subgroup_4CheckBox.IsChecked = Convert.ToBoolean(elementInd[3]);
         Subgroup_5CheckBox.IsChecked = Convert.ToBoolean(elementInd[4]);
         Subgroup_6CheckBox.IsChecked = Convert.ToBoolean(elementInd[5]);
         Subgroup_7CheckBox.IsChecked = Convert.ToBoolean(elementInd[6]);
         Subgroup_8CheckBox.IsChecked = Convert.ToBoolean(elementInd[7]);
         Subgroup_9CheckBox.IsChecked = Convert.ToBoolean(elementInd[8]);
         Subgroup_10CheckBox.IsChecked = Convert.ToBoolean(elementInd[9]);
      }

      /// <summary>
      /// The status is set before validation, so it changes even when SetValue rejects the entries.
      /// Save runs only after the registers have been written.
      /// </summary>
      private void btnSave_Click(object sender, RoutedEventArgs e)
      {
         _buttonManager.SetStatus(DialogButtonsStatusManager.FunctionName.Save);
         
         if (!SetValue())
            return;
         SPCCalculationParameters.Current.ControlTestParams.Save();
      }

      /// <summary>
      /// The defaults are applied to the registers first, and RefreshDlg then copies them back into
      /// the controls.
      /// </summary>
      private void btnDefault_Click(object sender, RoutedEventArgs e)
      {
         _buttonManager.SetStatus(DialogButtonsStatusManager.FunctionName.Default);

         SPCCalculationParameters.Current.ControlTestParams.Default();
         RefreshDlg();
      }

      /// <summary>
      /// Submit runs only after a successful SetValue. Setting DialogResult to true then closes the
      /// window, and the Closed handler skips Cancel.
      /// </summary>
      private void btnOK_Click(object sender, RoutedEventArgs e)
      {
         _buttonManager.SetStatus(DialogButtonsStatusManager.FunctionName.OK);
        
         if (!SetValue())
            return;
         SPCCalculationParameters.Current.ControlTestParams.Submit();
         this.DialogResult = true;
      }

      /// <summary>
      /// Returns false and writes nothing when T1 exceeds Of1 or T2 exceeds Of2. For example, T1 =
      /// 5 with Of1 = 3 shows the error and leaves every register unchanged. Otherwise it copies
      /// all properties and both masks into the registers.
      /// </summary>
      private bool SetValue()
      {
         //Check out for T1, Of1, T2, Of2      
         if (T1 > Of1 || T2 > Of2)
         {
            System.Windows.MessageBox.Show(DPApplication.GetAppResource("strCheckTestEntries"), DPApplication.GetAppResource("strError"));
            return false;
         }
         
         SPCCalculationParameters.Current.ControlTestParams.RegT0.BindingValue = T0;
         
         SPCCalculationParameters.Current.ControlTestParams.RegT1.BindingValue = T1;
         SPCCalculationParameters.Current.ControlTestParams.RegOf1.BindingValue = Of1;
         SPCCalculationParameters.Current.ControlTestParams.RegT2.BindingValue = T2;
         SPCCalculationParameters.Current.ControlTestParams.RegOf2.BindingValue = Of2;
         SPCCalculationParameters.Current.ControlTestParams.RegT3.BindingValue = T3;
         SPCCalculationParameters.Current.ControlTestParams.RegT4.BindingValue = T4;
         SPCCalculationParameters.Current.ControlTestParams.RegT5.BindingValue = T5;
         SPCCalculationParameters.Current.ControlTestParams.RegT6.BindingValue = T6;
         SPCCalculationParameters.Current.ControlTestParams.RegT7.BindingValue = T7;
         SPCCalculationParameters.Current.ControlTestParams.RegT8.BindingValue = T8;

         // The masks are rebuilt from the checkboxes, as the inverse of the unpacking in
         // RefreshDlg.
         SPCCalculationParameters.Current.ControlTestParams.RegMaskInd.BindingValue = GetIndividualMask();
         SPCCalculationParameters.Current.ControlTestParams.RegMaskSub.BindingValue = GetSubgroupMask();
         return true;
      }

      //For better management of the dwords I prefer to separate the two methods
      private Int32 GetIndividualMask()
      {
         // Checkbox n maps to bit n−1 (values 1 through 512). IsChecked == true treats an
         // indeterminate (null) box as unchecked. Because element starts at 0, the clearing
         // branches leave it unchanged. For example, boxes 1 and 4 checked give 1 | 8 = 9.
         int element = 0;
         if (Individual_1CheckBox.IsChecked == true)
         {
            element = element | 1;
         }
         else
         {
            element = element & (~1);
         }
         if (Individual_2CheckBox.IsChecked == true)
         {
            element = element | 2;
         }
         else
         {
            element = element & (~2);
         }
         if (Individual_3CheckBox.IsChecked == true)
         {
            element = element | 4;
         }
         else
         {
            element = element & (~4);
         }
         if (Individual_4CheckBox.IsChecked == true)
         {
            element = element | 8;
         }
         else
         {
            element = element & (~8);
         }
         if (Individual_5CheckBox.IsChecked == true)
         {
            element = element | 16;
         }
         else
         {
            element = element & (~16);
         }
         if (Individual_6CheckBox.IsChecked == true)
         {
            element = element | 32;
         }
         else
         {
            element = element & (~32);
         }
         if (Individual_7CheckBox.IsChecked == true)
         {
            element = element | 64;
         }
         else
         {
            element = element & (~64);
         }
         if (Individual_8CheckBox.IsChecked == true)
         {
            element = element | 128;
         }
         else
         {
            element = element & (~128);
         }
         if (Individual_9CheckBox.IsChecked == true)
         {
            element = element | 256;
         }
         else
         {
            element = element & (~256);
         }
         if (Individual_10CheckBox.IsChecked == true)
         {
            element = element | 512;
         }
         else
         {
            element = element & (~512);
         }
         return element;
      }
      /// <summary>
      /// Uses the same bit layout as GetIndividualMask for the Subgroup checkboxes. The result is
      /// stored in RegMaskSub and read back by the second loop in RefreshDlg.
      /// </summary>
      private Int32 GetSubgroupMask()
      {
         int element = 0;
         if (Subgroup_1CheckBox.IsChecked == true)
         {
            element = element | 1;
         }
         else
         {
            element = element & (~1);
         }
         if (Subgroup_2CheckBox.IsChecked == true)
         {
            element = element | 2;
         }
         else
         {
            element = element & (~2);
         }
         if (Subgroup_3CheckBox.IsChecked == true)
         {
            element = element | 4;
         }
         else
         {
            element = element & (~4);
         }
         if (Subgroup_4CheckBox.IsChecked == true)
         {
            element = element | 8;
         }
         else
         {
            element = element & (~8);
         }
         if (Subgroup_5CheckBox.IsChecked == true)
         {
            element = element | 16;
         }
         else
         {
            element = element & (~16);
         }
         if (Subgroup_6CheckBox.IsChecked == true)
         {
            element = element | 32;
         }
         else
         {
            element = element & (~32);
         }
         if (Subgroup_7CheckBox.IsChecked == true)
         {
            element = element | 64;
         }
         else
         {
            element = element & (~64);
         }
         if (Subgroup_8CheckBox.IsChecked == true)
         {
            element = element | 128;
         }
         else
         {
            element = element & (~128);
         }
         if (Subgroup_9CheckBox.IsChecked == true)
         {
            element = element | 256;
         }
         else
         {
            element = element & (~256);
         }
         if (Subgroup_10CheckBox.IsChecked == true)
         {
            element = element | 512;
         }
         else
         {
            element = element & (~512);
         }
         return element;
      }
      #endregion

      #region Event handler

      /// <summary>
      /// Detect the actived buttons.
      /// </summary>
      private void Elements_Changed(object sender, RoutedEventArgs e)
      {
         // Overload for routed events such as checkbox clicks. All paths end in the parameterless
         // version.
         Elements_Changed();
      }
      /// <summary>
      /// Overload for text box edits, so typing in a field also marks the dialog as changed.
      /// </summary>
      private void Elements_Changed(object sender, TextChangedEventArgs e)
      {
         Elements_Changed();
      }
      private void Elements_Changed()
      {
         // The manager is null while the constructor is still running RefreshDlg, so early change
         // events are ignored.
         if (_buttonManager != null)
            _buttonManager.Activate();
      }
      #endregion

      #region INotifyPropertyChanged Members

      public event PropertyChangedEventHandler PropertyChanged;

      /// <summary>
      /// The handler reference is tested before it is invoked, so a dialog with no bound listeners
      /// raises nothing.
      /// </summary>
      private void SendPropertyChanged(string propertyName)
      {
         if (PropertyChanged != null)
         {
            // Send the notification to the listeners.
            PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
         }
      }

      #endregion

      #region Binding   
      /// <summary>
      /// Each setter raises PropertyChanged even when the value is unchanged. This keeps the bound
      /// controls in step with RefreshDlg.
      /// </summary>
      private int _t0;
      public int T0
      {
         get { return _t0; }
         set { _t0 = value; SendPropertyChanged("T0"); }
      }

      private int _t1;
      public int T1
      {
         get { return _t1; }
         set { _t1 = value; SendPropertyChanged("T1"); }
      }

      private int _of1;
      public int Of1
      {
         get { return _of1; }
         set { _of1 = value; SendPropertyChanged("Of1"); }
      }

      private int _t2;
      public int T2
      {
         get { return _t2; }
         set { _t2 = value; SendPropertyChanged("T2"); }
      }

      private int _of2;
      public int Of2
      {
         get { return _of2; }

         set { _of2 = value; SendPropertyChanged("Of2"); }
      }

      private int _t3;
      public int T3
      {
         get { return _t3; }
         set { _t3 = value; SendPropertyChanged("T3"); }
      }
      private int _t4;
      public int T4
      {
         get { return _t4; }
         set { _t4 = value; SendPropertyChanged("T4"); }
      }
      private int _t5;
      public int T5
      {
         get { return _t5; }
         set { _t5 = value; SendPropertyChanged("T5"); }
      }
      private int _t6;
      public int T6
      {
         get { return _t6; }
         set { _t6 = value; SendPropertyChanged("T6"); }
      }

      /// <summary>
      /// T7 and T8 are doubles, unlike the integer T0–T6, and are copied to and from RegT7 and
      /// RegT8 unchanged.
      /// </summary>
      private double _t7;
      public double T7
      {
         get { return _t7; }
         set { _t7 = value; SendPropertyChanged("T7"); }
      }
      private double _t8;
      public double T8
      {
         get { return _t8; }
         set { _t8 = value; SendPropertyChanged("T8"); }
      }
      
      #endregion
   }

}
