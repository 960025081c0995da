using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Data;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.ComponentModel;
using System;

namespace DBHandler
{
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.Part_Alignment")]
	public partial class Part_Alignment : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _SID;
		
		private int _Part_SID;
		
		private string _Name;
		
		private System.Nullable<int> _CadToPart_Transform_SID;
		
		private System.Nullable<int> _MachineToPart_Transform_SID;

		private System.Nullable<int> _CommandIndex;
		
		private EntitySet<Part_Dim_Feat_Ext> _Part_Dim_Feat_Exts;
		
		private EntitySet<Part_Feature_Ext> _Part_Feature_Exts;
		
		private EntityRef<Transform> _Transform;
		
		private EntityRef<Transform> _Transform1;
		
		private EntityRef<Part> _Part;

        #region Extensibility Method Definitions
        partial void OnCreated();
        partial void OnSIDChanging(int value);
        partial void OnSIDChanged();
        partial void OnPart_SIDChanging(int value);
        partial void OnPart_SIDChanged();
        partial void OnNameChanging(string value);
        partial void OnNameChanged();
        partial void OnCadToPart_Transform_SIDChanging(System.Nullable<int> value);
        partial void OnCadToPart_Transform_SIDChanged();
        partial void OnMachineToPart_Transform_SIDChanging(System.Nullable<int> value);
        partial void OnMachineToPart_Transform_SIDChanged();
        partial void OnCommandIndexChanging(System.Nullable<int> value);
        partial void OnCommandIndexChanged();
        #endregion

        public Part_Alignment()
		{
			this._Part_Dim_Feat_Exts = new EntitySet<Part_Dim_Feat_Ext>(new Action<Part_Dim_Feat_Ext>(this.attach_Part_Dim_Feat_Exts), new Action<Part_Dim_Feat_Ext>(this.detach_Part_Dim_Feat_Exts));
			this._Part_Feature_Exts = new EntitySet<Part_Feature_Ext>(new Action<Part_Feature_Ext>(this.attach_Part_Feature_Exts), new Action<Part_Feature_Ext>(this.detach_Part_Feature_Exts));
			this._Transform = default(EntityRef<Transform>);
			this._Transform1 = default(EntityRef<Transform>);
			this._Part = default(EntityRef<Part>);
			OnCreated();
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SID", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
		public int SID
		{
			get
			{
				return this._SID;
			}
			set
			{
				if ((this._SID != value))
				{
					this.OnSIDChanging(value);
					this.SendPropertyChanging();
					this._SID = value;
					this.SendPropertyChanged("SID");
					this.OnSIDChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Part_SID", DbType="Int NOT NULL")]
		public int Part_SID
		{
			get
			{
				return this._Part_SID;
			}
			set
			{
				if ((this._Part_SID != value))
				{
					if (this._Part.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.OnPart_SIDChanging(value);
					this.SendPropertyChanging();
					this._Part_SID = value;
					this.SendPropertyChanged("Part_SID");
					this.OnPart_SIDChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Name", DbType="VarChar(200)")]
		public string Name
		{
			get
			{
				return this._Name;
			}
			set
			{
				if ((this._Name != value))
				{
					this.OnNameChanging(value);
					this.SendPropertyChanging();
					this._Name = value;
					this.SendPropertyChanged("Name");
					this.OnNameChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CadToPart_Transform_SID", DbType="Int")]
		public System.Nullable<int> CadToPart_Transform_SID
		{
			get
			{
				return this._CadToPart_Transform_SID;
			}
			set
			{
				if ((this._CadToPart_Transform_SID != value))
				{
					if (this._Transform.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.OnCadToPart_Transform_SIDChanging(value);
					this.SendPropertyChanging();
					this._CadToPart_Transform_SID = value;
					this.SendPropertyChanged("CadToPart_Transform_SID");
					this.OnCadToPart_Transform_SIDChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_MachineToPart_Transform_SID", DbType="Int")]
		public System.Nullable<int> MachineToPart_Transform_SID
		{
			get
			{
				return this._MachineToPart_Transform_SID;
			}
			set
			{
				if ((this._MachineToPart_Transform_SID != value))
				{
					if (this._Transform1.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.OnMachineToPart_Transform_SIDChanging(value);
					this.SendPropertyChanging();
					this._MachineToPart_Transform_SID = value;
					this.SendPropertyChanged("MachineToPart_Transform_SID");
					this.OnMachineToPart_Transform_SIDChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CommandIndex", DbType="Int")]
		public System.Nullable<int> CommandIndex
		{
			get
			{
				return this._CommandIndex;
			}
			set
			{
				if ((this._CommandIndex != value))
				{
					this.OnCommandIndexChanging(value);
					this.SendPropertyChanging();
					this._CommandIndex = value;
					this.SendPropertyChanged("CommandIndex");
					this.OnCommandIndexChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Part_Alignment_Part_Dim_Feat_Ext", Storage="_Part_Dim_Feat_Exts", ThisKey="SID", OtherKey="Alignment_SID")]
		public EntitySet<Part_Dim_Feat_Ext> Part_Dim_Feat_Exts
		{
			get
			{
				return this._Part_Dim_Feat_Exts;
			}
			set
			{
				this._Part_Dim_Feat_Exts.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Part_Alignment_Part_Feature_Ext", Storage="_Part_Feature_Exts", ThisKey="SID", OtherKey="Alignment_SID")]
		public EntitySet<Part_Feature_Ext> Part_Feature_Exts
		{
			get
			{
				return this._Part_Feature_Exts;
			}
			set
			{
				this._Part_Feature_Exts.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Transform_Part_Alignment", Storage="_Transform", ThisKey="CadToPart_Transform_SID", OtherKey="SID", IsForeignKey=true)]
		public Transform Transform
		{
			get
			{
				return this._Transform.Entity;
			}
			set
			{
				Transform previousValue = this._Transform.Entity;
				if (((previousValue != value) 
							|| (this._Transform.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._Transform.Entity = null;
						previousValue.Part_Alignments.Remove(this);
					}
					this._Transform.Entity = value;
					if ((value != null))
					{
						value.Part_Alignments.Add(this);
						this._CadToPart_Transform_SID = value.SID;
					}
					else
					{
						this._CadToPart_Transform_SID = default(Nullable<int>);
					}
					this.SendPropertyChanged("Transform");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Transform_Part_Alignment1", Storage="_Transform1", ThisKey="MachineToPart_Transform_SID", OtherKey="SID", IsForeignKey=true)]
		public Transform Transform1
		{
			get
			{
				return this._Transform1.Entity;
			}
			set
			{
				Transform previousValue = this._Transform1.Entity;
				if (((previousValue != value) 
							|| (this._Transform1.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._Transform1.Entity = null;
						previousValue.Part_Alignments1.Remove(this);
					}
					this._Transform1.Entity = value;
					if ((value != null))
					{
						value.Part_Alignments1.Add(this);
						this._MachineToPart_Transform_SID = value.SID;
					}
					else
					{
						this._MachineToPart_Transform_SID = default(Nullable<int>);
					}
					this.SendPropertyChanged("Transform1");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Part_Part_Alignment", Storage="_Part", ThisKey="Part_SID", OtherKey="SID", IsForeignKey=true)]
		public Part Part
		{
			get
			{
				return this._Part.Entity;
			}
			set
			{
				Part previousValue = this._Part.Entity;
				if (((previousValue != value) 
							|| (this._Part.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._Part.Entity = null;
						previousValue.Part_Alignments.Remove(this);
					}
					this._Part.Entity = value;
					if ((value != null))
					{
						value.Part_Alignments.Add(this);
						this._Part_SID = value.SID;
					}
					else
					{
						this._Part_SID = default(int);
					}
					this.SendPropertyChanged("Part");
				}
			}
		}
		
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;
		
        #region Change Handling Methods

        protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		protected virtual void SendPropertyChanged(String propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}

        #endregion

        #region Attachment Handlers

        private void attach_Part_Dim_Feat_Exts(Part_Dim_Feat_Ext entity)
		{
			this.SendPropertyChanging();
			entity.Part_Alignment = this;
		}
		
		private void detach_Part_Dim_Feat_Exts(Part_Dim_Feat_Ext entity)
		{
			this.SendPropertyChanging();
			entity.Part_Alignment = null;
		}
		
		private void attach_Part_Feature_Exts(Part_Feature_Ext entity)
		{
			this.SendPropertyChanging();
			entity.Part_Alignment = this;
		}
		
		private void detach_Part_Feature_Exts(Part_Feature_Ext entity)
		{
			this.SendPropertyChanging();
			entity.Part_Alignment = null;
		}

        #endregion
    }
}
