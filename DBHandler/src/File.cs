/*
 * Maps a row of the dbo.[File] table to a LINQ to SQL entity and adds a local cache of the file's
 * bytes in the TEMP directory, named MD5 plus extension. New content enters through
 * InitializeFromFile or InitializeFromStream, which hash it, store it and keep a zipped copy
 * instead when the zip is smaller, setting IsCompressed to 1. Stored content comes back through
 * Initialize, which reads the cached TEMP file or else fetches the Image column over its own
 * SqlConnection and unzips it, filling UnzippedFileContent. These paths share FFileState and
 * FUnzippedFileContent, which OnLoaded and every MD5 change reset.
 */
#pragma warning disable 1591

namespace DBHandler
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Data;
	using System.Linq;
	using System.Linq.Expressions;
	using System.ComponentModel;
	using System;
	using System.IO;
	using HelperLib = Net.DalbeTor.SOLLETIX.Datapage.HelperLib;

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.[File]")]
	public class File : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private int _SID;
		
		private string _MD5;
		
		/// <summary>
		/// Wrapped in Link&lt;T&gt; so the Image column is loaded on demand rather than with the
		/// row; OnLoaded and OnMD5Changed assign it directly, which replaces that deferred load.
		/// </summary>
		private Link<Binary> _FileContent;
		
		private string _ExtensionName;
		
		/// <summary>
		/// 0 means FileContent holds raw bytes and 1 means it holds zipped bytes; a null value
		/// passes the != 0 tests below, so it is unzipped like compressed content but never
		/// compressed.
		/// </summary>
		private System.Nullable<int> _IsCompressed;
		
		private EntitySet<Category> _Categories;
		
		/// <summary>
		/// Part_Macro references a file through two columns and Part_Ext through four, so each of
		/// these sets maps to a different back-reference (File, File1, File2, File3) on the child.
		/// </summary>
		private EntitySet<Part_Macro> _Part_Macros;
		
		private EntitySet<Part_Macro> _Part_Macros1;
		
		private EntitySet<Part_Ext> _Part_Exts;
		
		private EntitySet<Part_Ext> _Part_Exts1;
		
		private EntitySet<Part_Ext> _Part_Exts2;
		
		private EntitySet<Part_Ext> _Part_Exts3;

		private EntitySet<User> _Users;
		
		private EntitySet<Transaction_Data> _Transaction_Datas;

		private EntitySet<Variable> _Variables;

		#region 扩展
		/// <summary>
		/// One shared instance with an empty property name is passed to every PropertyChanging
		/// notification, so listeners learn that something will change but not which property.
		/// </summary>
		private static System.ComponentModel.PropertyChangingEventArgs emptyChangingEventArgs = new System.ComponentModel.PropertyChangingEventArgs(String.Empty);

		/// <summary>
		/// Every EntitySet gets attach and detach callbacks, so adding a child to a set points the
		/// child back at this file and removing it clears that reference.
		/// </summary>
		public File()
		{
			this._Categories = new EntitySet<Category>(new Action<Category>(this.attach_Categories), new Action<Category>(this.detach_Categories));
			this._Part_Macros = new EntitySet<Part_Macro>(new Action<Part_Macro>(this.attach_Part_Macros), new Action<Part_Macro>(this.detach_Part_Macros));
			this._Part_Macros1 = new EntitySet<Part_Macro>(new Action<Part_Macro>(this.attach_Part_Macros1), new Action<Part_Macro>(this.detach_Part_Macros1));
			this._Part_Exts = new EntitySet<Part_Ext>(new Action<Part_Ext>(this.attach_Part_Exts), new Action<Part_Ext>(this.detach_Part_Exts));
			this._Part_Exts1 = new EntitySet<Part_Ext>(new Action<Part_Ext>(this.attach_Part_Exts1), new Action<Part_Ext>(this.detach_Part_Exts1));
			this._Part_Exts2 = new EntitySet<Part_Ext>(new Action<Part_Ext>(this.attach_Part_Exts2), new Action<Part_Ext>(this.detach_Part_Exts2));
			this._Part_Exts3 = new EntitySet<Part_Ext>(new Action<Part_Ext>(this.attach_Part_Exts3), new Action<Part_Ext>(this.detach_Part_Exts3));
			this._Users = new EntitySet<User>(new Action<User>(this.attach_Users), new Action<User>(this.detach_Users));
			this._Transaction_Datas = new EntitySet<Transaction_Data>(new Action<Transaction_Data>(this.attach_Transaction_Datas), new Action<Transaction_Data>(this.detach_Transaction_Datas));
			this._Variables = new EntitySet<Variable>(new Action<Variable>(this.attach_Variables), new Action<Variable>(this.detach_Variables));
		}
		#endregion 扩展


		/// <summary>
		/// AutoSync.OnInsert reads the identity value back into SID after insert, so SID only
		/// identifies the row once it has been submitted; DownLoadFileContent queries by it.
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
				// Setters here do nothing when the value is unchanged; otherwise they raise
				// PropertyChanging before the write and PropertyChanged after it, which LINQ to
				// SQL change tracking listens to.
				if ((this._SID != value))
				{
					this.SendPropertyChanging();
					this._SID = value;
					this.SendPropertyChanged("SID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_MD5", DbType="NChar(32)")]
		public string MD5
		{
			get
			{
				return this._MD5;
			}
			set
			{
				if ((this._MD5 != value))
				{
					this.SendPropertyChanging();
					this._MD5 = value;
					this.SendPropertyChanged("MD5");
					// Called after the notifications so the new MD5 invalidates the cached
					// content; this is why InitializeFromStream sets MD5 before FileContent.
					this.OnMD5Changed();
				}
			}
		}
		
		/// <summary>
		/// UpdateCheck.Never keeps the large Image column out of the optimistic-concurrency check
		/// on updates.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_FileContent", DbType="Image", UpdateCheck=UpdateCheck.Never)]
		public Binary FileContent
		{
			get
			{
				return this._FileContent.Value;
			}
			set
			{
				// Binary's != compares byte contents, and reading Value here may trigger the
				// deferred load first.
				if ((this._FileContent.Value != value))
				{
					this.SendPropertyChanging();
					this._FileContent.Value = value;
					this.SendPropertyChanged("FileContent");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ExtensionName", DbType="NVarChar(50)")]
		public string ExtensionName
		{
			get
			{
				return this._ExtensionName;
			}
			set
			{
				if ((this._ExtensionName != value))
				{
					this.SendPropertyChanging();
					this._ExtensionName = value;
					this.SendPropertyChanged("ExtensionName");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_IsCompressed", DbType="Int")]
		public System.Nullable<int> IsCompressed
		{
			get
			{
				return this._IsCompressed;
			}
			set
			{
				if ((this._IsCompressed != value))
				{
					this.SendPropertyChanging();
					this._IsCompressed = value;
					this.SendPropertyChanged("IsCompressed");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="File_Category", Storage="_Categories", ThisKey="SID", OtherKey="Image_SID")]
		public EntitySet<Category> Categories
		{
			get
			{
				return this._Categories;
			}
			set
			{
				// Assign replaces the set's contents, so the detach and attach callbacks run for
				// the children removed and added.
				this._Categories.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="File_Part_Macro", Storage="_Part_Macros", ThisKey="SID", OtherKey="UserModificationFile_SID")]
		public EntitySet<Part_Macro> Part_Macros
		{
			get
			{
				return this._Part_Macros;
			}
			set
			{
				this._Part_Macros.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="File_Part_Macro1", Storage="_Part_Macros1", ThisKey="SID", OtherKey="LabelTemplate_SID")]
		public EntitySet<Part_Macro> Part_Macros1
		{
			get
			{
				return this._Part_Macros1;
			}
			set
			{
				this._Part_Macros1.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="File_Part_Ext", Storage="_Part_Exts", ThisKey="SID", OtherKey="ThumbImage_SID")]
		public EntitySet<Part_Ext> Part_Exts
		{
			get
			{
				return this._Part_Exts;
			}
			set
			{
				this._Part_Exts.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="File_Part_Ext1", Storage="_Part_Exts1", ThisKey="SID", OtherKey="Solid_SID")]
		public EntitySet<Part_Ext> Part_Exts1
		{
			get
			{
				return this._Part_Exts1;
			}
			set
			{
				this._Part_Exts1.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="File_Part_Ext2", Storage="_Part_Exts2", ThisKey="SID", OtherKey="Wireframe_SID")]
		public EntitySet<Part_Ext> Part_Exts2
		{
			get
			{
				return this._Part_Exts2;
			}
			set
			{
				this._Part_Exts2.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="File_Part_Ext3", Storage="_Part_Exts3", ThisKey="SID", OtherKey="GaugeHandFile_SID")]
		public EntitySet<Part_Ext> Part_Exts3
		{
			get
			{
				return this._Part_Exts3;
			}
			set
			{
				this._Part_Exts3.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="File_User", Storage="_Users", ThisKey="SID", OtherKey="Photo_SID")]
		public EntitySet<User> Users
		{
			get
			{
				return this._Users;
			}
			set
			{
				this._Users.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="File_Transaction_Data", Storage="_Transaction_Datas", ThisKey="SID", OtherKey="CopDeviations_SID")]
		public EntitySet<Transaction_Data> Transaction_Datas
		{
			get
			{
				return this._Transaction_Datas;
			}
			set
			{
				this._Transaction_Datas.Assign(value);
			}
		}

		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="File_Variable", Storage="_Variables", ThisKey="SID", OtherKey="GaugeHandFile_SID")]
		public EntitySet<Variable> Variables
		{
			get
			{
				return this._Variables;
			}
			set
			{
				this._Variables.Assign(value);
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

		#region Attachment handlers
		/// <summary>
		/// Each attach handler raises PropertyChanging on this file before setting the child's
		/// reference, and each detach handler does the same before clearing it.
		/// </summary>
		private void attach_Categories(Category entity)
		{
			this.SendPropertyChanging();
			entity.File = this;
		}
		
		private void detach_Categories(Category entity)
		{
			this.SendPropertyChanging();
			entity.File = null;
		}
		
		private void attach_Part_Macros(Part_Macro entity)
		{
			this.SendPropertyChanging();
			entity.File = this;
		}
		
		private void detach_Part_Macros(Part_Macro entity)
		{
			this.SendPropertyChanging();
			entity.File = null;
		}
		
		/// <summary>
		/// The numbered handlers set File1, File2 or File3 so each set stays bound to its own
		/// foreign-key column (LabelTemplate_SID, Solid_SID, Wireframe_SID, GaugeHandFile_SID).
		/// </summary>
		private void attach_Part_Macros1(Part_Macro entity)
		{
			this.SendPropertyChanging();
			entity.File1 = this;
		}
		
		private void detach_Part_Macros1(Part_Macro entity)
		{
			this.SendPropertyChanging();
			entity.File1 = null;
		}
		
		private void attach_Part_Exts(Part_Ext entity)
		{
			this.SendPropertyChanging();
			entity.File = this;
		}
		
		private void detach_Part_Exts(Part_Ext entity)
		{
			this.SendPropertyChanging();
			entity.File = null;
		}
		
		private void attach_Part_Exts1(Part_Ext entity)
		{
			this.SendPropertyChanging();
			entity.File1 = this;
		}
		
		private void detach_Part_Exts1(Part_Ext entity)
		{
			this.SendPropertyChanging();
			entity.File1 = null;
		}
		
		private void attach_Part_Exts2(Part_Ext entity)
		{
			this.SendPropertyChanging();
			entity.File2 = this;
		}
		
		private void detach_Part_Exts2(Part_Ext entity)
		{
			this.SendPropertyChanging();
			entity.File2 = null;
		}
		
		private void attach_Part_Exts3(Part_Ext entity)
		{
			this.SendPropertyChanging();
			entity.File3 = this;
		}
		
		private void detach_Part_Exts3(Part_Ext entity)
		{
			this.SendPropertyChanging();
			entity.File3 = null;
		}
		
		/// <summary>
		/// Users point here through Photo_SID, so the child's back-reference is Photo rather than
		/// File.
		/// </summary>
		private void attach_Users(User entity)
		{
			this.SendPropertyChanging();
			entity.Photo = this;
		}
		
		private void detach_Users(User entity)
		{
			this.SendPropertyChanging();
			entity.Photo = null;
		}
		
		private void attach_Transaction_Datas(Transaction_Data entity)
		{
			this.SendPropertyChanging();
			entity.File = this;
		}
		
		private void detach_Transaction_Datas(Transaction_Data entity)
		{
			this.SendPropertyChanging();
			entity.File = null;
		}

		private void attach_Variables(Variable entity)
		{
			this.SendPropertyChanging();
			entity.File = this;
		}
		
		private void detach_Variables(Variable entity)
		{
			this.SendPropertyChanging();
			entity.File = null;
		}
		#endregion
		
		#region 扩展
		/// <summary>
		/// Clears state and content: assigning null to the link drops its deferred source, so
		/// FileContent reads null until DownLoadFileContent fills it from the database.
		/// </summary>
		private void OnLoaded()
		{
			FFileState = _FileState.NoInitialize;
			this._FileContent.Value = null;
			SetUnzippedFileContent(null);
		}

		/// <summary>
		/// A new MD5 names a different TEMP file, so the old bytes, the unzipped copy and the
		/// Initialized state no longer apply.
		/// </summary>
		private void OnMD5Changed()
		{
			FFileState = _FileState.NoInitialize;
			this._FileContent.Value = null;
			SetUnzippedFileContent(null);
		}

		/// <summary>
		/// Returns the cached unzipped bytes or builds them from FileContent on first read; this
		/// getter never contacts the database, so after OnLoaded it returns null until Initialize
		/// has run.
		/// </summary>
		public Binary UnzippedFileContent
		{
			get
			{
				if (FUnzippedFileContent != null)
				{
					return FUnzippedFileContent;
				}
				else
				{
					IniUnzippedFileContent();
					return FUnzippedFileContent;
				}
			}
		}

		private void SetUnzippedFileContent(Binary value)
		{
			// Binary.Equals compares content, so equal bytes wrapped in a new Binary raise no
			// PropertyChanged; no PropertyChanging is raised here at all.
			if (!object.ReferenceEquals(value, FUnzippedFileContent) && !object.Equals(value, FUnzippedFileContent))
			{
				FUnzippedFileContent = value;
				this.SendPropertyChanged("UnzippedFileContent");
			}
		}

		#region 读取数据块进度显示的消息传递。
		/// <summary>
		/// Represents the method that will handle the <see cref="OnBeginRead"/>, <see cref="OnReading"/> and <see cref="OnFinishRead"/> events.
		/// </summary>
		public delegate void ReadBlobDataEvent(object sender, ReadBlobDataEventArgs e);
		/// <summary>
		/// 消息传递接口：开始读文件内容。它充当了 <see cref="DBHandler.File.OnBeginRead"/> 内的加入文件流方法接口。
		/// </summary>
		public event ReadBlobDataEvent OnBeginRead;
		/// <summary>
		/// 消息传递接口：正在读文件内容。它充当了 <see cref="DBHandler.File.OnReading"/> 内的加入文件流方法接口。
		/// </summary>
		public event ReadBlobDataEvent OnReading;
		/// <summary>
		/// 消息传递接口：读取文件内容完毕。它充当了 <see cref="DBHandler.File.OnFinishRead"/> 内的加入文件流方法接口。
		/// </summary>
		public event ReadBlobDataEvent OnFinishRead;
		public enum _FileState { NoInitialize, Initializing, Initialized }
		#endregion

		public _FileState FileState
		{
			get
			{
				return FFileState;
			}
		}

		/// <summary>
		/// 从数据中读取未压缩工件合成文件运行过程中需要的数据块，并存储到本地计算机 <see cref="Path.GetTempPath"/> 目录下，
		/// 然后按照扩展名存储文件。
		/// </summary>
		public void Initialize()
		{
			try
			{
				// Returning on Initializing too means a call made while a read is in progress, for
				// example from a read event handler, does nothing.
				if (FFileState == _FileState.Initialized) return;
				if (FFileState == _FileState.Initializing) return;
				FFileState = _FileState.Initializing;

				// A TEMP file named MD5 plus extension holds unzipped bytes, so the database is
				// skipped when that file exists.
				byte[] bytes = this.LoadFromLocalFile();
				if (bytes != null)
				{
					SetUnzippedFileContent(bytes);
				}
				else
				{
					// DownLoadFileContent fills FileContent, possibly zipped, and
					// IniUnzippedFileContent then writes or unzips it into TEMP, so the next
					// Initialize takes the local path.
					DownLoadFileContent();
					IniUnzippedFileContent();
				}
				FFileState = _FileState.Initialized;
				// OnFinishRead is raised only on success and with null event args.
				if (OnFinishRead != null)
					OnFinishRead(this, null);
			}
			catch (Exception ex)
			{
				// Resetting to NoInitialize lets a later call retry instead of being stopped by
				// the Initializing guard.
				FFileState = _FileState.NoInitialize;
				HelperLib.ExceptionHandler.ThrowException(ex);
			}
		}

		#region 工件扩展模型处理过程

		/// <summary>
		/// 对工件进行扩展信息的初始化。
		/// </summary>
		/// <param name="inputStream">文件数据流。</param>
		/// <param name="extName">文件扩展名。</param>
		/// <returns>初始化文件是否成功。</returns>
		public bool InitializeFromStream(Stream inputStream, string extName)
		{
			// 计算MD5
			MD5 = HelperLib.DPMD5.ConvertByteArrayToString(HelperLib.DPMD5.GetMD5HashFromStream(inputStream));
			// 文件未压缩
			IsCompressed = 0;
			// Hashing leaves the stream at its end; LoadFromStream rewinds it to position 0, so
			// the stream must be seekable.
			ExtensionName = extName;
			// 保存文件的字节数组
			FileContent = LoadFromStream(inputStream);
			// 将文件压缩
			TryToCompressAndSaveToLocalFile();
			// Returns true even when compression was skipped or failed; FileContent then keeps the
			// raw bytes with IsCompressed 0.
			return true;
		}
		/// <summary>
		/// 使用文件信息初始化实现扩展文件的初始化。
		/// </summary>
		/// <param name="fileName">要读取的工件文件。</param>
		/// <returns>读取文件数据是否成功。</returns>
		public bool InitializeFromFile(string fileName)
		{
			// Returns false only for a missing file. Path.GetExtension keeps the leading dot, so
			// report.pdf is cached as TEMP\<MD5>.pdf and its zip as TEMP\<MD5>.pdf.zip.
			if (!System.IO.File.Exists(fileName)) return false;

			// 创建文件流
			using (FileStream inputStream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read))
			{
				// 初始化扩展文件
                InitializeFromStream(inputStream, Path.GetExtension(fileName));
				inputStream.Close();
			}
			return true;
		}

		/// <summary>
		/// 初始化未压缩文件,在设置MD5或在数据中读取实体后调用本过程.
		/// 文件已压缩时先解压缩到本地计算机.
		/// </summary>
		private void IniUnzippedFileContent()
		{
			byte[] bytes;
			// A null IsCompressed satisfies != 0, so such content is treated as zipped.
			if (IsCompressed != 0 && FileContent != null)
			{
				// Writes the zipped bytes to <name>.zip and unzips them to <name>; if unzipping
				// fails and no such file exists, the load returns null and the unzipped cache
				// stays unset.
				DecompressAndSaveToLocalFile();
				bytes = this.LoadFromLocalFile();
				if (bytes != null)
				{
					SetUnzippedFileContent(bytes);
				}
			}
			else if (FileContent != null)
			{
				// Raw content is written to TEMP so later Initialize calls can read it locally.
				SaveToLocalFile();
				SetUnzippedFileContent(FileContent);
			}
		}
		/// <summary>
		/// 从数据库中获取文件实体信息。
		/// </summary>
		/// <returns>读取数据库中文件数据是否成功。</returns>
		private bool DownLoadFileContent()
		{
			// A separate SqlConnection built from the data context's connection string lets the
			// Image column be read in chunks with progress events instead of through the entity's
			// link.
			System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection(DataPageDataContext.Current.Connection.ConnectionString);
			conn.Open();
			string strDownLoadFileContent = "Select FileContent from [File] Where SID=@sid";
			System.Data.SqlClient.SqlCommand downLoadFileContents = new System.Data.SqlClient.SqlCommand(strDownLoadFileContent, conn);
			downLoadFileContents.Parameters.Add("@sid", System.Data.SqlDbType.Int).Value = SID;
			System.Data.SqlClient.SqlDataReader reader;
			// SequentialAccess streams the column, so GetBytes must be called with increasing
			// offsets, as the loop below does.
			reader = downLoadFileContents.ExecuteReader(CommandBehavior.SequentialAccess);

			// With no row or a NULL column nothing is stored, yet the method still returns true.
			if (reader.Read() && reader.HasRows && !reader.IsDBNull(0))
			{
				// GetBytes with a null buffer returns the field's total length without copying.
				long dataLength = reader.GetBytes(0, 0, null, 0, int.MaxValue);
				byte[] buf = new byte[dataLength];
				long currentRead = 0;           // 每次读数据位置               
				int dataOffset = 0;             // 每次数据开始传送的位置
				int bufferSize = 1024;           // 每次从数据库中读取的字节大小

				// The count passed is dataLength / 1024 by integer division; 2500 bytes gives 2,
				// while the loop reads 1024, 1024 and 452 bytes, raising OnReading three times and
				// leaving Current at 3.
				ReadBlobDataEventArgs args = new ReadBlobDataEventArgs("Download file from database...", (int)(dataLength / bufferSize), 0);
				if (OnBeginRead != null)
					OnBeginRead(this, args);

				while (currentRead < dataLength)
				{               // 读数据库中的字节数组
					// The last chunk shrinks to the remaining bytes so the copy stays inside buf.
					if ((dataLength - currentRead) < bufferSize)
						bufferSize = (int)(dataLength - currentRead);

					currentRead += reader.GetBytes(0, dataOffset, buf, dataOffset, bufferSize);
					dataOffset += bufferSize;
					args.Current++;
					if (OnReading != null)
						OnReading(this, args);
				}

				FFileState = _FileState.Initialized;
                // Writes the link directly, so neither PropertyChanging nor PropertyChanged is
                // raised for this download.
                _FileContent.Value = buf;				// 缓存当前读取的内容
			}

			reader.Close();
			conn.Close();
			return true;
		}
		/// <summary>
		/// 从本地文件夹中读取字符数组文件。
		/// </summary>
		/// <returns>文件数据。</returns>
		private byte[] LoadFromLocalFile()
		{
			byte[] bytes = null;
			// Without an MD5 there is no cache name, so null is returned and Initialize falls back
			// to the database.
			if (MD5 == null || MD5.Length == 0) return bytes;

			// 本地临时文件的物理路径
			string localFileName = Environment.GetEnvironmentVariable("TEMP") + "\\" + this.MD5 + this.ExtensionName;
			if (!System.IO.File.Exists(localFileName)) return bytes;

			bytes = LoadFromLocalFile(localFileName);
			return bytes;
		}
		/// <summary>
		/// 将本地文件夹中的文件读取到字节数组中。
		/// </summary>
		/// <param name="localFileName">保存在本地计算机上的文件名。</param>
		/// <returns>读取的文件数据。</returns>
		private byte[] LoadFromLocalFile(string localFileName)
		{
			using (FileStream inputStream = new FileStream(localFileName, FileMode.Open, FileAccess.Read, FileShare.Read))
			{
				byte[] bytes = this.LoadFromStream(inputStream);
				inputStream.Close();
				return bytes;
			}
		}
		/// <summary>
		/// 按数据流将文件读入字符数组中。
		/// </summary>
		/// <param name="inputStream">文件字节流。</param>
		/// <returns>文件加载后的字符数组。</returns>
		private byte[] LoadFromStream(Stream inputStream)
		{
			// Rewinds first because InitializeFromStream has just read the stream to hash it.
			inputStream.Position = 0;

			int fileLength = (int)inputStream.Length;
			byte[] bytes = new byte[fileLength];
			long currentRead = 0;
			int dataOffset = 0;
			int bufferSize = 1024;

			// Progress counts as in DownLoadFileContent: a 3000-byte stream reports 2 while
			// reading chunks of 1024, 1024 and 952.
			ReadBlobDataEventArgs args = new ReadBlobDataEventArgs("Read file from stream...", (fileLength / bufferSize), 0);
			if (OnBeginRead != null)
				OnBeginRead(this, args);

			// Read the bytes.
			while (currentRead < fileLength)
			{
				if ((fileLength - currentRead) < bufferSize)
					bufferSize = (int)(fileLength - currentRead);

				currentRead += inputStream.Read(bytes, dataOffset, bufferSize);
				dataOffset += bufferSize;
				args.Current++;
				if (OnReading != null)
					OnReading(this, args);
			}

			return bytes;
		}
		/// <summary>
		/// 解压缩文件并存储到本地计算机 <see cref="Path.GetTempPath"/>.
		/// </summary>
		/// <returns>文件解压缩是否成功。</returns>
		private bool DecompressAndSaveToLocalFile()
		{
			if (MD5 == null || MD5.Length == 0) return false;
			// Only zipped content is unzipped; a null IsCompressed passes this check.
			if (IsCompressed == 0) return false;

			// 本地临时文件的物理路径
			string localFileName = Environment.GetEnvironmentVariable("TEMP") + "\\" + this.MD5 + this.ExtensionName;
			// The zipped bytes go to a sibling .zip file, which is the input for UnzipFile;
			// SaveToLocalFile leaves an already existing file untouched.
			string localZippedFileName = localFileName + ".zip";

			// 生成临时文件
			if (!SaveToLocalFile(localZippedFileName)) return false;

			try
			{
				CLRClassesLib.XZipper xZipper = new CLRClassesLib.XZipper();
				// 调用解压缩方法
				if (!xZipper.UnzipFile(localZippedFileName, localFileName))
				{
					return false;
				}
				return true;
			}
			catch (Exception ex)
			{
				// The exception goes to the helper handler; false is returned only if control
				// comes back from it.
				HelperLib.ExceptionHandler.ThrowException(ex);
				return false;
			}
		}
		/// <summary>
		/// 将文件保存到本地计算机 <see cref="Path.GetTempPath"/> 目录中。
		/// </summary>
		/// <returns>文件保存是否成功。</returns>
		private bool SaveToLocalFile()
		{
			if (MD5 == null || MD5.Length == 0) return false;
			string localFileName = Environment.GetEnvironmentVariable("TEMP") + "\\" + this.MD5 + this.ExtensionName;
			return SaveToLocalFile(localFileName);
		}
		/// <summary>
		/// 将文件按 <paramref name="localFileName"/> 指定的目录名称，
		/// 保存到本地计算机指定的目录中。
		/// </summary>
		///<param name="localFileName">临时文件路径名称和文件名。</param>
		/// <returns>文件保存是否成功。</returns>
		private bool SaveToLocalFile(string localFileName)
		{
			// 对文件是否存在进行判断
			if (System.IO.File.Exists(localFileName)) return true;
			// 加载文件时出现的错误
			if (!this._FileContent.HasLoadedOrAssignedValue) throw new Exception();

			// 将文件创建在本机临时目录中
			try
			{
				// An existing file of that name counts as success without being rewritten, so a
				// file with the same MD5 and extension is reused; a link never loaded or assigned
				// throws a plain Exception above.
				using (FileStream outStream = new FileStream(localFileName, FileMode.Create, FileAccess.Write, FileShare.Read))
				{
					byte[] tmp = _FileContent.Value.ToArray();
                    outStream.Write(tmp, 0, tmp.Length);
					outStream.Close();
				}
				return true;
			}
			catch (Exception ex)
			{
				HelperLib.ExceptionHandler.ThrowException(ex);
				return false;
			}
		}
		/// <summary>
		/// 尝试压缩文件，压缩后更小时保存压缩内容。
		/// </summary>
		/// <returns>执行是否成功。</returns>
		private bool TryToCompressAndSaveToLocalFile()
		{
			if (MD5 == null || MD5.Length == 0) return false;
			if (IsCompressed != 0 || FileContent == null) return false;

			// 本地临时文件的物理路径
			string localFileName = Environment.GetEnvironmentVariable("TEMP") + "\\" + this.MD5 + this.ExtensionName;
			// XZipper works on files, so the raw bytes are written to <name> first and zipped into
			// <name>.zip.
			string localZippedFileName = localFileName + ".zip";

			// 生成临时文件
			if (!SaveToLocalFile(localFileName)) return false;

			CLRClassesLib.XZipper xZipper = new CLRClassesLib.XZipper();
			// 调用压缩方法
			if (!xZipper.ZipFile(localFileName, localZippedFileName)) return false;

			// Zipped bytes replace FileContent only when the zip is smaller: 10000 bytes zipped to
			// 4000 are stored zipped with IsCompressed 1, while a 10200-byte zip leaves raw bytes
			// and 0; the raw copy goes to the unzipped cache before FileContent is overwritten.
			if (HelperLib.DPApplication.GetFileSize(localZippedFileName) < HelperLib.DPApplication.GetFileSize(localFileName))
			{
				//生成解压备份
				SetUnzippedFileContent(FileContent);
				//压缩时需要进行其他压缩与解压操作
				IsCompressed = 1;
				FileContent = new Binary(LoadFromLocalFile(localZippedFileName));
			}
			return true;
		}
		#endregion
		/// <summary>
		/// Stays NoInitialize, its default, until a successful load sets Initialized.
		/// </summary>
		private _FileState FFileState;
		/// <summary>
		/// Cached unzipped bytes behind UnzippedFileContent; null means not built yet, and OnLoaded
		/// and OnMD5Changed clear it along with the state.
		/// </summary>
		private Binary FUnzippedFileContent;
		#endregion 扩展
	}
}
#pragma warning restore 1591
