/*
 * Lets the user edit a MitutoyoProduct's trace maps and variable maps in a WPF window, raising
 * change notices from the properties below so the window can follow them. Trace maps are added to
 * or removed from the product at once. Variable maps go through a small mode machine held in
 * OpMode. New builds a detached map that joins the product only on Confirm or OK, and Edit
 * snapshots the selected map to XML so Cancel can restore it. New, Edit and Delete Variable are
 * allowed only while the mode is None. Every handler except OK catches exceptions, passes them to
 * ExceptionHandler, then calls ShowErrorMessageBox, which an early return from a guard skips.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Linq;
using Net.DalbeTor.SOLLETIX.Datapage.HelperLib;

namespace DBHandler
{
	#region General
	/// <summary>
	/// A dialog for setting mitutoyo product.
	/// </summary>
	public partial class MitutoyoProductDlg : Window, INotifyPropertyChanged
	{

        #region INotifyPropertyChanged Members
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged only when at least one listener is attached; the properties below
        /// call it after every real change.
        /// </summary>
        protected void SendPropertyChanged(String propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion

        #region Private Members
        /// <summary>
        /// The product being edited. The handlers dereference it without a null check, so it must
        /// be set before any button is used.
        /// </summary>
        MitutoyoProduct _currentProduct;

        /// <summary>
        /// Trace map chosen in the window; it is null when nothing is chosen, for example after
        /// Delete Trace.
        /// </summary>
        MitutoyoTraceMap _selectedTraceMap;
        /// <summary>
        /// Variable map being shown or worked on. In New mode it is a map that is not yet in the
        /// product's VariableMaps.
        /// </summary>
        MitutoyoVariableMap _selectedVariableMap;

        /// <summary>
        /// Starts at None so New, Edit and Delete Variable can be used as soon as the dialog opens.
        /// </summary>
        VariableOpModes _opMode = VariableOpModes.None;

        /// <summary>
        /// The selected map's values when Edit began, which Cancel puts back.
        /// </summary>
        XElement _mapBeforeEdit;

        #endregion

        #region Properties
        public MitutoyoProduct CurrentProduct
        {
            get { return _currentProduct; }
            set
            {
                if (!object.ReferenceEquals(_currentProduct, value))
                {
                    _currentProduct = value;
                    this.SendPropertyChanged("CurrentProduct");
                }
            }
        }

        public MitutoyoTraceMap SelectedTraceMap
        {
            get
            {
                return _selectedTraceMap;
            }
            set
            {
                if (!object.ReferenceEquals(_selectedTraceMap, value))
                {
                    _selectedTraceMap = value;

                    this.SendPropertyChanged("SelectedTraceMap");
                    // SelectedTraceMapIsNull has no field of its own, so its notice has to be
                    // raised here whenever the selection changes.
                    this.SendPropertyChanged("SelectedTraceMapIsNull");
                }
            }
        }

        public bool SelectedTraceMapIsNull
        {
            get { return SelectedTraceMap == null; }
        }

        public MitutoyoVariableMap SelectedVariableMap
        {
            get
            {
                return _selectedVariableMap;
            }
            set
            {
                if (!object.ReferenceEquals(_selectedVariableMap, value))
                {
                    _selectedVariableMap = value;

                    this.SendPropertyChanged("SelectedVariableMap");
                    // As with the trace map, the derived null flag gets its notice from this
                    // setter.
                    this.SendPropertyChanged("SelectedVariableMapIsNull");
                }
            }
        }

        public bool SelectedVariableMapIsNull
        {
            get { return SelectedVariableMap == null; }
        }

        public VariableOpModes OpMode
        {
            get
            {
                return _opMode;
            }
            set
            {
                if (!object.ReferenceEquals(_opMode, value))
                {
                    _opMode = value;

                    // The three OpModeIs flags are computed from OpMode, so each change notifies
                    // them as well.
                    this.SendPropertyChanged("OpMode");
                    this.SendPropertyChanged("OpModeIsNone");
                    this.SendPropertyChanged("OpModeIsEdit");
                    this.SendPropertyChanged("OpModeIsNew");
                }
            }
        }
        public bool OpModeIsNone
        {
            get { return this.OpMode == VariableOpModes.None; }
        }
        public bool OpModeIsEdit
        {
            get { return this.OpMode == VariableOpModes.Edit; }
        }
        public bool OpModeIsNew
        {
            get { return this.OpMode == VariableOpModes.New; }
        }

        #endregion

        #region Enums

        /// <summary>
        /// None means idle. New means a fresh map is being built outside the product. Edit means an
        /// existing map is being changed while _mapBeforeEdit holds its earlier values.
        /// </summary>
        public enum VariableOpModes
        {
            None,
            New,
            Edit
        }
        #endregion

        #region Event Handlers
        private void btnOk_Click(object sender, System.Windows.RoutedEventArgs e)
        {
           

            // A map still in New and not confirmed is added to the product before closing.
            if (this.OpMode == VariableOpModes.New && this.SelectedVariableMap != null &&
                this.CurrentProduct.VariableMaps.Contains(this.SelectedVariableMap) == false)
            {
                this.CurrentProduct.AddVariableMap(this.SelectedVariableMap);
            }
            // Setting DialogResult closes a window opened with ShowDialog and makes that call
            // return true.
            this.DialogResult = true;
        }

        private void btnNewTrace_Click(object sender, RoutedEventArgs eventArgs)
        {
            try
            {
                MitutoyoTraceMap trace = new MitutoyoTraceMap() { Owner = this.CurrentProduct };
                // The name counts the existing traces plus one: with two traces the new one is
                // "Trace3". The name is not checked against existing names, so after a deletion it
                // can match one already present.
                trace.TraceName = string.Format("Trace{0}", this.CurrentProduct.TraceMaps.Count() + 1);

                // Unlike a variable map, a new trace joins the product at once, with no confirm
                // step.
                this.CurrentProduct.TraceMaps.Add(trace);

                this.SelectedTraceMap = trace;
            }
            catch (Exception ex)
            {
                ExceptionHandler.ThrowException(ex);
            }
            // Reached whether or not an exception was caught above.
            ExceptionHandler.ShowErrorMessageBox();
        }

        private void btnDeleteTrace_Click(object sender, RoutedEventArgs eventArgs)
        {
            try
            {
                // With nothing selected there is nothing to remove, and this return also skips the
                // error box call.
                if (this.SelectedTraceMap == null)
                    return;

                this.CurrentProduct.TraceMaps.Remove(this.SelectedTraceMap);

                // Clears the selection so the window no longer shows the removed trace.
                this.SelectedTraceMap = null;

            }
            catch (Exception ex)
            {
                ExceptionHandler.ThrowException(ex);
            }
            ExceptionHandler.ShowErrorMessageBox();
        }

        /// <summary>
        /// Button New Variable click event handler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="eventArgs"></param>
        private void btnNewVariable_Click(object sender, RoutedEventArgs eventArgs)
        {
            try
            {
                // Only one variable operation runs at a time, so New is ignored while New or Edit
                // is in progress.
                if (this.OpMode != VariableOpModes.None)
                    return;

                // The map knows its owner but is not in the product's list yet; Confirm or OK adds
                // it, and Cancel drops it.
                this.SelectedVariableMap = 
                    new MitutoyoVariableMap() 
                    { 
                        Owner = this.CurrentProduct 
                    };

                this.OpMode = VariableOpModes.New;

            }
            catch (Exception ex)
            {
                ExceptionHandler.ThrowException(ex);
            }
            ExceptionHandler.ShowErrorMessageBox();
        }

        /// <summary>
        /// Button Delete Variable click event handler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="eventArgs"></param>
        private void btnDeleteVariable_Click(object sender, RoutedEventArgs eventArgs)
        {
            try
            {
                if (this.SelectedVariableMap == null)
                    return;

                // Deleting is blocked during New or Edit, so a map cannot be removed while it is
                // being built or edited.
                if (this.OpMode != VariableOpModes.None)
                    return;

                this.CurrentProduct.RemoveVariableMap(this.SelectedVariableMap);

                this.SelectedVariableMap = null;
            }
            catch (Exception ex)
            {
                ExceptionHandler.ThrowException(ex);
            }
            ExceptionHandler.ShowErrorMessageBox();
        }
        /// <summary>
        /// Button Edit Variable click event handler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="eventArgs"></param>
        private void btnEditVariable_Click(object sender, RoutedEventArgs eventArgs)
        {
            try
            {
                if (this.SelectedVariableMap == null)
                    return;

                if (this.OpMode != VariableOpModes.None)
                    return;

                // The snapshot is taken before the mode switches to Edit. SaveProperties writes
                // the map's values into this element, which btnCancelVariable_Click later reads
                // back.
                this._mapBeforeEdit = new XElement("VariableMap");
                this.SelectedVariableMap.SaveProperties(this._mapBeforeEdit);
                this.OpMode = VariableOpModes.Edit;
            }
            catch (Exception ex)
            {
                ExceptionHandler.ThrowException(ex);
            }
            ExceptionHandler.ShowErrorMessageBox();
        }
        /// <summary>
        /// Confirms the Variables Setting.
        /// If it is new, adds the variable map to the current product.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="eventArgs"></param>
        private void btnConfirmVariable_Click(object sender, RoutedEventArgs eventArgs)
        {
            try
            {
                if (this.SelectedVariableMap == null)
                    return;

                if (this.OpMode == VariableOpModes.None)
                    return;

                // In Edit mode Confirm only leaves Edit and keeps whatever changes were made to
                // the map. The Contains check stops a New map from being added twice.
                if (this.OpMode == VariableOpModes.New &&
                    this.CurrentProduct.VariableMaps.Contains(this.SelectedVariableMap) == false)
                {
                    this.CurrentProduct.AddVariableMap(this.SelectedVariableMap);
                }

                this.OpMode = VariableOpModes.None;
            }
            catch (Exception ex)
            {
                ExceptionHandler.ThrowException(ex);
            }
            ExceptionHandler.ShowErrorMessageBox();
        }

        /// <summary>
        /// Cancels the Variables Setting.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="eventArgs"></param>
        private void btnCancelVariable_Click(object sender, RoutedEventArgs eventArgs)
        {
            try
            {
                if (this.SelectedVariableMap == null)
                    return;

                if (this.OpMode == VariableOpModes.None)
                    return;

                // Cancelling New drops the map that was never added. Cancelling Edit restores the
                // values the map had when Edit began.
                if (this.OpMode == VariableOpModes.New)
                {
                    this.SelectedVariableMap = null;
                }
                else
                {
                    // A name with no attribute in the snapshot was empty, so it is cleared first.
                    this.SelectedVariableMap.FeatureName = this.SelectedVariableMap.DimensionName = this.SelectedVariableMap.Axis = null;
                    // Reads the values saved when Edit began back into the same map instance.
                    this.SelectedVariableMap.LoadProperties(this._mapBeforeEdit);
                }

                // Either way the mode returns to None, so New, Edit and Delete Variable work
                // again.
                this.OpMode = VariableOpModes.None;
            }
            catch (Exception ex)
            {
                ExceptionHandler.ThrowException(ex);
            }
            ExceptionHandler.ShowErrorMessageBox();
        }

        #endregion
    
    
        public MitutoyoProductDlg()
        {
            // Builds the controls defined in XAML. CurrentProduct is not set here and must be
            // assigned before any handler runs.
            this.InitializeComponent();
        }
	}
	#endregion
}
