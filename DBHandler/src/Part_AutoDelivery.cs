/*
 * Maps one row of dbo.Part_AutoDelivery for LINQ to SQL and converts it to and from an
 * EmailRecipient. Each column setter acts only when the value differs: it calls its partial
 * Changing hook, raises PropertyChanging, stores the field, raises PropertyChanged and calls its
 * Changed hook, which lets a DataContext track edits. The Part reference and the
 * Part_AutoDelivery_WebReports set keep both ends of their associations in step with the foreign
 * key fields. The attachment list has no column mapping and lives only in memory, so SetValue or
 * the Attachments list must fill it before GetEmailRecipient reads it.
 */
using Net.DalbeTor.SOLLETIX.Datapage.HelperLib;
using System;
using System.ComponentModel;
using System.Data;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Collections.Generic;

namespace DBHandler
{
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.Part_AutoDelivery")]
	public partial class Part_AutoDelivery : INotifyPropertyChanging, INotifyPropertyChanged
	{
		/// <summary>
		/// Shared by every PropertyChanging raise, so listeners get an empty property name and no
		/// new args object is made for each change.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _SID;
		
		private int _Part_SID;
		
		private string _EmailTo;
		
		private string _EmailCC;
		
		private string _Subject;
		
		private string _Header;
		
		private bool _RequireAttachment;
		
		private bool _RequireOutOfTolInfo;

        private bool _RequireEmailNotification;

        /// <summary>
        /// Child rows whose Part_AutoDelivery_SID equals this SID; the constructor wires its add
        /// and remove callbacks.
        /// </summary>
        private EntitySet<Part_AutoDelivery_WebReport> _Part_AutoDelivery_WebReports;
		
		/// <summary>
		/// Holds the parent Part; whether it has been loaded or assigned decides if Part_SID may
		/// still be set directly.
		/// </summary>
		private EntityRef<Part> _Part;
        /// <summary>
        /// Carries no column mapping, so its contents are never saved or loaded and start empty on
        /// every instance.
        /// </summary>
        public List<string> _attachments = new List<string>();

		partial void OnCreated();
		partial void OnSIDChanging(int value);
		partial void OnSIDChanged();
		partial void OnPart_SIDChanging(int value);
		partial void OnPart_SIDChanged();
		partial void OnEmailToChanging(string value);
		partial void OnEmailToChanged();
		partial void OnEmailCCChanging(string value);
		partial void OnEmailCCChanged();
		partial void OnSubjectChanging(string value);
		partial void OnSubjectChanged();
		partial void OnHeaderChanging(string value);
		partial void OnHeaderChanged();
		partial void OnRequireAttachmentChanging(bool value);
		partial void OnRequireAttachmentChanged();
		partial void OnRequireOutOfTolInfoChanging(bool value);
		partial void OnRequireOutOfTolInfoChanged();
		partial void OnRequireEmailNotificationChanging(bool value);
		partial void OnRequireEmailNotificationChanged();

		public Part_AutoDelivery()
		{
			// The callbacks run when a web report is added to or removed from the set, and they
			// set or clear that report's reference back to this row.
			this._Part_AutoDelivery_WebReports = new EntitySet<Part_AutoDelivery_WebReport>(new Action<Part_AutoDelivery_WebReport>(this.attach_Part_AutoDelivery_WebReports), new Action<Part_AutoDelivery_WebReport>(this.detach_Part_AutoDelivery_WebReports));
			this._Part = default(EntityRef<Part>);
			// Runs after both fields are set, so a partial OnCreated implementation sees an
			// initialized set and reference.
			OnCreated();
		}
		
		/// <summary>
		/// IDENTITY column: the database assigns the value and AutoSync.OnInsert copies it back
		/// after insert, so a new object holds 0 until it is submitted.
		/// </summary>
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
					// Once Part is loaded or assigned, the key can only change through Part, which
					// keeps key and reference in agreement; the check comes before the hooks, so a
					// rejected change raises nothing.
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
		
		/// <summary>
		/// Limited to 800 characters by its column type, as are EmailCC and Subject; Header allows
		/// 8000.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_EmailTo", DbType="VarChar(800)")]
		public string EmailTo
		{
			get
			{
				return this._EmailTo;
			}
			set
			{
				if ((this._EmailTo != value))
				{
					this.OnEmailToChanging(value);
					this.SendPropertyChanging();
					this._EmailTo = value;
					this.SendPropertyChanged("EmailTo");
					this.OnEmailToChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_EmailCC", DbType="VarChar(800)")]
		public string EmailCC
		{
			get
			{
				return this._EmailCC;
			}
			set
			{
				if ((this._EmailCC != value))
				{
					this.OnEmailCCChanging(value);
					this.SendPropertyChanging();
					this._EmailCC = value;
					this.SendPropertyChanged("EmailCC");
					this.OnEmailCCChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Subject", DbType="VarChar(800)")]
		public string Subject
		{
			get
			{
				return this._Subject;
			}
			set
			{
				if ((this._Subject != value))
				{
					this.OnSubjectChanging(value);
					this.SendPropertyChanging();
					this._Subject = value;
					this.SendPropertyChanged("Subject");
					this.OnSubjectChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Header", DbType="VarChar(8000)")]
		public string Header
		{
			get
			{
				return this._Header;
			}
			set
			{
				if ((this._Header != value))
				{
					this.OnHeaderChanging(value);
					this.SendPropertyChanging();
					this._Header = value;
					this.SendPropertyChanged("Header");
					this.OnHeaderChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_RequireAttachment", DbType="Bit NOT NULL")]
		public bool RequireAttachment
		{
			get
			{
				return this._RequireAttachment;
			}
			set
			{
				if ((this._RequireAttachment != value))
				{
					this.OnRequireAttachmentChanging(value);
					this.SendPropertyChanging();
					this._RequireAttachment = value;
					this.SendPropertyChanged("RequireAttachment");
					this.OnRequireAttachmentChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_RequireOutOfTolInfo", DbType="Bit NOT NULL")]
		public bool RequireOutOfTolInfo
		{
			get
			{
				return this._RequireOutOfTolInfo;
			}
			set
			{
				if ((this._RequireOutOfTolInfo != value))
				{
					this.OnRequireOutOfTolInfoChanging(value);
					this.SendPropertyChanging();
					this._RequireOutOfTolInfo = value;
					this.SendPropertyChanged("RequireOutOfTolInfo");
					this.OnRequireOutOfTolInfoChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_RequireEmailNotification", DbType="Bit NOT NULL")]
		public bool RequireEmailNotification
		{
			get
			{
				return this._RequireEmailNotification;
			}
			set
			{
				if ((this._RequireEmailNotification != value))
				{
					this.OnRequireEmailNotificationChanging(value);
					this.SendPropertyChanging();
					this._RequireEmailNotification = value;
					this.SendPropertyChanged("RequireEmailNotification");
					this.OnRequireEmailNotificationChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Part_AutoDelivery_Part_AutoDelivery_WebReport", Storage="_Part_AutoDelivery_WebReports", ThisKey="SID", OtherKey="Part_AutoDelivery_SID")]
		public EntitySet<Part_AutoDelivery_WebReport> Part_AutoDelivery_WebReports
		{
			get
			{
				return this._Part_AutoDelivery_WebReports;
			}
			set
			{
				// Assign replaces the contents of the existing set rather than the set object, so
				// the field and its callbacks from the constructor stay in use.
				this._Part_AutoDelivery_WebReports.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Part_Part_AutoDelivery", Storage="_Part", ThisKey="Part_SID", OtherKey="SID", IsForeignKey=true)]
		public Part Part
		{
			get
			{
				return this._Part.Entity;
			}
			set
			{
				Part previousValue = this._Part.Entity;
				// Also runs when the reference was never loaded or assigned, so even assigning
				// null marks it assigned and then blocks direct Part_SID changes.
				if (((previousValue != value) 
							|| (this._Part.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						// Cleared before removal from the old parent's collection, so a re-entrant
						// Part assignment during that removal finds no previous parent.
						this._Part.Entity = null;
						previousValue.Part_AutoDeliveries.Remove(this);
					}
					this._Part.Entity = value;
					if ((value != null))
					{
						value.Part_AutoDeliveries.Add(this);
						// Written to the field, not to the Part_SID property, whose guard would
						// throw now that the reference is assigned; no Part_SID change event is
						// raised.
						this._Part_SID = value.SID;
					}
					else
					{
						// With no parent the key falls back to 0.
						this._Part_SID = default(int);
					}
					this.SendPropertyChanged("Part");
				}
			}
		}
		
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;
		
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
		
		/// <summary>
		/// Add callback of the web report set: raises PropertyChanging on this row, then points the
		/// added report at it; the detach callback does the same with null.
		/// </summary>
		private void attach_Part_AutoDelivery_WebReports(Part_AutoDelivery_WebReport entity)
		{
			this.SendPropertyChanging();
			entity.Part_AutoDelivery = this;
		}
		
		private void detach_Part_AutoDelivery_WebReports(Part_AutoDelivery_WebReport entity)
		{
			this.SendPropertyChanging();
			entity.Part_AutoDelivery = null;
		}

        /// <summary>
        /// Returns the live list, so edits made by callers change what GetEmailRecipient copies.
        /// </summary>
        public List<string> Attachments { get { return _attachments; } }
        /// <summary>
        /// Builds a new EmailRecipient from the current column values. Part must be set, because
        /// its DisplayName becomes the Tag. Attachments are copied only when RequireAttachment is
        /// true: with two stored paths and the flag false, neither path is copied.
        /// </summary>
        public EmailRecipient GetEmailRecipient()
        {
            EmailRecipient eR = new EmailRecipient();
            eR.IsRequireReportAttached = this.RequireAttachment;
            eR.IsRequireOutOfTolInfo = this.RequireOutOfTolInfo;
            eR.EmailTo = this.EmailTo;
            eR.EmailCC = this.EmailCC;
            eR.Subject = this.Subject;
            eR.ContentHeader = this.Header;
            eR.Tag = this.Part.DisplayName;
            if (this.RequireAttachment)
            {
                eR.Attachments.AddRange(this.Attachments);
            }
            return eR;
        }


        /// <summary>
        /// Copies a recipient's values into this row through the property setters, so change events
        /// fire only for fields whose values differ. RequireEmailNotification, Part and the
        /// recipient's Tag are not touched. The list is cleared first and then refilled from the
        /// recipient whatever the attachment flag says, so old entries never mix with new ones.
        /// </summary>
        public void SetValue(EmailRecipient recipient)
        {
            Attachments.Clear();
            RequireAttachment = recipient.IsRequireReportAttached;
            RequireOutOfTolInfo = recipient.IsRequireOutOfTolInfo;
            EmailTo = recipient.EmailTo;
            EmailCC = recipient.EmailCC;
            Subject = recipient.Subject;
            Header = recipient.ContentHeader;
            Attachments.AddRange(recipient.Attachments);
        }
	}
}
#pragma warning restore 1591
