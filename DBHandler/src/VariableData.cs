/*
 * Holds an editable, change-notifying copy of one variable's settings: names, description, nominal
 * and tolerances, image path, gauge ID, group, skip count, value type and input source. An
 * instance is built empty with defaults, copied from another instance, or loaded from a Variable,
 * which it keeps as RefVariable. Value type and input source are stored as enums but exposed both
 * as nullable ints and as strings. Assigning the value type's string form also clears or restores
 * the nominal and tolerances.
 */
using Net.DalbeTor.SOLLETIX.Datapage.HelperLib;
using System;
using System.ComponentModel;


namespace DBHandler
{
	public  class VariableData : INotifyPropertyChanged
	{
		public const string  TraceNameOfGaugeID = "Gauge ID";

		public event PropertyChangedEventHandler PropertyChanged;

		protected void SendPropertyChanged(string propertyName)
		{
			if (this.PropertyChanged != null)
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
		}

		Variable _refVariable;
		string _dimensionName;
		string _variableName;
		string _description = string.Empty;
		/// <summary>
		/// These defaults (5, 0.005, −0.005) match the values ValueTypeStr restores when switching
		/// to Numeric.
		/// </summary>
		double? _nominal = 5;
		double? _upperTol = 0.005;
		double? _lowerTol = -0.005;
		string _imageFilePath;
		string _gaugeID ;
		int? _groupID = 0;
		VariableValueTypes _valueType;
		ValueSourceTypes _inputtype = ValueSourceTypes.Both;
		int? _skipMeasure = 0;

		public VariableData Self
		{
			get { return this; }
		}
		public VariableData()
		{
		}

		/// <summary>
		/// Copies fields directly, so no PropertyChanged is raised. _refVariable is not copied, so
		/// the copy's RefVariable is null.
		/// </summary>
		public VariableData( VariableData d ) 
		{
			_description = d._description;
			_dimensionName = d._dimensionName;
			_variableName = d._variableName;
			_nominal = d._nominal;
			_upperTol = d._upperTol;
			_lowerTol = d._lowerTol;
			_gaugeID = d._gaugeID;
			_groupID = d._groupID;
			_skipMeasure = d._skipMeasure;
			_valueType = d._valueType;
			_inputtype = d._inputtype;
			_imageFilePath = d._imageFilePath;
		}

		/// <summary>
		/// Loads through the setters and keeps the source in RefVariable. ImageFilePath is not
		/// taken from the variable and stays null.
		/// </summary>
		public VariableData( Variable variable )
		{
			_refVariable = variable;
			this.Description = variable.Description;
			this.DimensionName = variable.Dimemsion_Name;
			this.VariableName = variable.Variable_Name;
			this.Nominal = variable.Nominal;
			this.UpperTol = variable.UpperTolerance;
			this.LowerTol = variable.LowerTolerance;
			this.GaugeID = variable.GaugeID;
			this.GroupID = variable.GaugeMeasurementGroupID;
			this.SkipMeasure = variable.SkipMeasure;
			this.ValueType = variable.ValueType;
			this.InputType = variable.ValueSourceType;
		}

		public Variable RefVariable
		{
			get { return _refVariable; }
		}

		public double? Nominal
		{
			get { return this._nominal; }
			set
			{
				// Lifted nullable comparison: going from null to 5, or from 5 to null, counts as a
				// change and notifies.
				if ( _nominal != value )
				{
					_nominal = value;
					this.SendPropertyChanged("Nominal");
				}
			}
		}

		public double? UpperTol
		{
			get { return this._upperTol; }
			set
			{
				if ( _upperTol != value )
				{
					_upperTol = value;
					this.SendPropertyChanged("UpperTol");
				}
			}
		}

		public double? LowerTol
		{
			get { return this._lowerTol; }
			set
			{
				if ( _lowerTol != value )
				{
					_lowerTol = value;
					this.SendPropertyChanged("LowerTol");
				}
			}
		}

		public string DimensionName
		{
			get { return this._dimensionName; }
			set
			{
				if ( _dimensionName != value )
				{
					_dimensionName = value;
					this.SendPropertyChanged("DimensionName");
				}
			}
		}

		public string VariableName
		{
			get { return this._variableName; }
			set
			{
				if  (  _variableName != value )
				{
					_variableName = value;
					this.SendPropertyChanged("VariableName");
				}
			}
		}

		public string Description
		{
			get { return this._description; }
			set
			{
				if ( _description != value )
				{
					_description = value;
					this.SendPropertyChanged("Description");
				}
			}
		}

		public string ImageFilePath
		{
			get { return this._imageFilePath; }
			set
			{
				if ( _imageFilePath != value )
				{
					_imageFilePath = value;
					this.SendPropertyChanged("ImageFilePath");
				}
			}
		}

		public string GaugeID
		{
			get { return this._gaugeID; }
			set
			{
				if ( _gaugeID != value )
				{
					_gaugeID = value;
					this.SendPropertyChanged("GaugeID" );
				}
			}
		}

		public int? ValueType
		{
			get 
			{
				// Any stored type other than PassOrFail is reported as Numeric.
				if ( VariableValueTypes.PassOrFail.Equals( _valueType ) ) return (int) VariableValueTypes.PassOrFail;
				return (int) VariableValueTypes.Numeric;
			}
			set
			{
				// Null or any number other than PassOrFail's value becomes Numeric. This setter
				// notifies even when nothing changed and leaves the nominal and tolerances alone,
				// unlike ValueTypeStr.
				if ( (int) VariableValueTypes.PassOrFail == value )
				{
					_valueType = VariableValueTypes.PassOrFail;
				}
				else
				{
					_valueType = VariableValueTypes.Numeric;
				}

				this.SendPropertyChanged("ValueType");
			}
		}

		public string ValueTypeStr
		{
			get { return _valueType.ToString(); }
			set
			{
				// Numeric is passed as ParseEnum's fallback argument.
				_valueType = (VariableValueTypes)DPApplication.ParseEnum( typeof( VariableValueTypes ), value, VariableValueTypes.Numeric, true );
				// PassOrFail clears the nominal and both tolerances. Numeric refills only the null
				// ones: a null nominal with upper 0.01 ends as nominal 5, upper 0.01 and lower
				// −0.005.
				if ( VariableValueTypes.PassOrFail.Equals( _valueType ) )
				{
					Nominal = null;
					UpperTol = null;
					LowerTol = null;
				}
				else if ( VariableValueTypes.Numeric.Equals( _valueType ) )
				{
					if ( !Nominal.HasValue )
						Nominal = 5;
					if ( !UpperTol.HasValue )
						UpperTol = 0.005;
					if ( !LowerTol.HasValue )
						LowerTol = -0.005;
				}

				// Only "ValueTypeStr" is announced, not "ValueType", although both read the same
				// field.
				this.SendPropertyChanged( "ValueTypeStr" );
			}
		}

		public int? GroupID
		{
			get { return this._groupID; }
			set
			{
				if ( _groupID == value ) return;
				_groupID = value;
				SendPropertyChanged( "GroupID" );
			}
		}

		public int? InputType
		{
			get 
			{
				// Keyboard and Both map to themselves, and any other stored source reads as Gauge.
				if ( ValueSourceTypes.Keyboard.Equals( _inputtype ) ) return (int) ValueSourceTypes.Keyboard;
				if ( ValueSourceTypes.Both.Equals( _inputtype ) ) return (int) ValueSourceTypes.Both;
				return (int) ValueSourceTypes.Gauge;
			}
			set
			{
				// Null or an unmatched number falls through to Gauge. The setter notifies even if
				// the value is unchanged.
				if ( (int) ValueSourceTypes.Keyboard == value )
				{
					_inputtype = ValueSourceTypes.Keyboard;
				}
				else if ( (int) ValueSourceTypes.Both == value )
				{
					_inputtype = ValueSourceTypes.Both;
				}
				else
				{
					_inputtype = ValueSourceTypes.Gauge;
				}
				SendPropertyChanged( "InputType" );
			}
		}

		public string InputTypeStr
		{
			get { return _inputtype.ToString(); }
			set
			{
				// The current source is passed as the fallback argument, where ValueTypeStr passes
				// Numeric.
				_inputtype = (ValueSourceTypes)DPApplication.ParseEnum( typeof( ValueSourceTypes ), value, _inputtype, true );
				SendPropertyChanged( "InputTypeStr" );
			}
		}

		public int? SkipMeasure
		{
			get { return this._skipMeasure; }
			set
			{
				if ( _skipMeasure != value )
				{
					_skipMeasure = value;
					this.SendPropertyChanged( "SkipMeasure" );
				}
			}
		}
	}
}
