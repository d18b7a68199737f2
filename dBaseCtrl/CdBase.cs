/*
 * Reads and writes dBase table files as ADO.NET DataTables, with all text in Shift_JIS. CHeader
 * holds the fixed 32-byte file header and CFieldInfo holds one 32-byte field descriptor. Each
 * either parses itself from a BinaryReader or writes itself to a BinaryWriter, using the same byte
 * order both ways. CdBase owns the field list, the header and the table. OpenDatabase reads the
 * header, the descriptors and the records into a new table; for writing, a caller adds fields,
 * calls CreateDataTable, fills rows, then calls WriteDatabase. Table columns are matched to
 * descriptors by position, so both must stay in the same order.
 */
namespace dBaseCtrl
{
	using System;
	using System.Text;
	using System.IO;
	using System.Data;
	using System.Collections;

	#region Class CFieldInfo
	/// <summary>
	/// One field descriptor, stored as 11 name bytes, a type char, a 4-byte int, a width, a decimal
	/// count, 5 reserved bytes, a flag and 8 reserved bytes. That is 32 bytes in all when the type
	/// char takes one byte.
	/// </summary>
	public class CFieldInfo
	{
		private string			m_Name;
		private char			m_type;
		private int				m_fad;
		/// <summary>
		/// Field width in bytes within a record, returned by Len. It is held in one byte, so its
		/// range is 0 to 255.
		/// </summary>
		private byte			m_lfield;
		private byte			m_ldec;
		private byte[]			m_reserve1;
		private sbyte			m_flag;
		private byte[]			m_reserve2;

		#region Constructor
		/// <summary>
		/// CFieldInfo の新しいインスタンスを初期化する
		/// </summary>
		public CFieldInfo()
		{
			// Reserved arrays are pre-sized so that WriteField always emits fixed widths, even for
			// a descriptor built without reading.
			m_reserve1	= new byte[5];
			m_reserve2	= new byte[8];
		}
		/// <summary>
		/// CFieldInfo の新しいインスタンスを初期化する
		/// </summary>
		/// <param name="strFieldName">フィールド名称(10文字以内)</param>
		/// <param name="cType">フィールドのタイプ</param>
		/// <param name="sFieldLength">フィールドの長さ</param>
		/// <param name="sDecLength">フィールドの小数点長さ</param>
		public CFieldInfo(string strFieldName,char cType,short sFieldLength,short sDecLength)
		{
			Encoding	encoding	= Encoding.GetEncoding("Shift_JIS");
			byte[]		bFName		= new byte[11];
			m_reserve1	= new byte[5];
			m_reserve2	= new byte[8];
			int			iLen;
			byte[]		bTemp;

			bTemp	= encoding.GetBytes(strFieldName);
			// The name is cut to at most 10 Shift_JIS bytes, so the 11th descriptor name byte
			// always stays zero.
			iLen    = (bTemp.Length >= 10)? 10 : bTemp.Length;
			for(int i=0;i<iLen;i++)
			{
				bFName[i]	= bTemp[i];
			}
			m_Name	= encoding.GetString(bFName,0,iLen);
			// For C, D, N and L the decimal count is forced to 0, so only F keeps sDecLength. 'E'
			// or any other letter leaves m_type as the default char.
			switch(cType)
			{
				case 'C' :
					m_type		= 'C';
					m_ldec		= 0;
					break;
				case 'D' :
					m_type		= 'D';
					m_ldec		= 0;
					break;
				case 'N' :
					m_type		= 'N';
					m_ldec		= 0;
					break;
				case 'L' :
					m_type		= 'L';
					m_ldec		= 0;
					break;
				case 'F' :
					m_type		= 'F';
					m_ldec		= (byte)sDecLength;
					break;
				case 'E' :
					break;
			}
			m_lfield = (byte)sFieldLength;
			m_fad = 0;
			m_flag = 0;

		}
		/// <summary>
		/// CFieldInfo の新しいインスタンスを初期化する
		/// </summary>
		/// <param name="br">BinaryReaderオブジェクト</param>
		public CFieldInfo(BinaryReader br)
		{
			Encoding	encoding	= Encoding.GetEncoding("Shift_JIS");
			int			i;
			byte[]		bFName		= new byte[11];
			m_reserve1	= new byte[5];
			m_reserve2	= new byte[8];
			try
			{
				bFName = br.ReadBytes(bFName.Length);
				// The name ends at the first zero byte, or after all 11 bytes if there is none.
				for(i=0;i<bFName.Length;i++)
				{
					if(bFName[i] == 0)
						break;
				}
				m_Name	= encoding.GetString(bFName,0,i);
				// The remaining reads follow the order WriteField writes in, so the reader ends at
				// the start of the next descriptor.
				m_type = br.ReadChar();
				m_fad = br.ReadInt32();
				m_lfield = br.ReadByte();
				m_ldec = br.ReadByte();
				m_reserve1 = br.ReadBytes(m_reserve1.Length);
				m_flag = br.ReadSByte();
				m_reserve2 = br.ReadBytes(m_reserve2.Length);
			}
			catch(Exception e)
			{
				throw e;
			}
		}
		#endregion

		#region WriteField
		/// <summary>
		/// フィールドの書き込みを行う
		/// </summary>
		/// <param name="bw">BinaryWriterオブジェクト</param>
		/// <returns>成功の場合true</returns>
		public bool WriteField(BinaryWriter bw)
		{
			Encoding encoding = Encoding.GetEncoding("Shift_JIS");
			byte[] bField	= new byte[11];
			try
			{
				byte[] bTemp = encoding.GetBytes(m_Name);
				
				int iLen = (bTemp.Length >= 10)? 10 : bTemp.Length;
				for(int i=0;i<iLen;i++)
				{
					bField[i]	= bTemp[i];
				}

				// All 11 name bytes are written, with zero padding after the name.
				bw.Write(bField,0,11);
				bw.Write(m_type);
				bw.Write(m_fad);
				bw.Write(m_lfield);
				bw.Write(m_ldec);
				bw.Write(m_reserve1);
				bw.Write(m_flag);
				bw.Write(m_reserve2);
			}
			catch(Exception e)
			{
				throw e;
			}
			return true;
		}
		#endregion

		#region プロパティ
		/// <summary>
		/// フィールド名称
		/// </summary>
		public string Name
		{
			get{return m_Name;}
		}
		/// <summary>
		/// フィールド型
		/// </summary>
		public DbType Type
		{
			// Maps the type letter to a DbType. Numeric fields without decimals pick a width from
			// the digit count: width 4 gives Int16, 6 gives Int32 and 10 gives Double. Any
			// decimals give Double, and unknown letters fall back to String.
			get
			{
				DbType	DT	= DbType.String;
				switch(m_type)
				{
					case 'C':
						DT	= DbType.String;
						break;
					case 'D':
						DT	= DbType.Date;
						break;
					case 'N':
						if(m_ldec == 0)
						{
							if(m_lfield <= 4)
								DT	= DbType.Int16;
							else if(m_lfield <= 9)
								DT	= DbType.Int32;
							else
								DT	= DbType.Double;
						}
						else
							DT	= DbType.Double;
						break;
					case 'L':
						DT	= DbType.Boolean;
						break;
					case 'F':
						DT	= DbType.Double;
						break;
					case 'E':
						break;
				}
				return DT;
			}
		}
		
		/// <summary>
		/// Every branch returns the raw field width, so the type does not change the result.
		/// </summary>
		public int Len
		{
			get
			{
				int		iLen	= 0;
				switch(m_type)
				{
					case 'C':
						iLen	= m_lfield;
						break;
					case 'D':
						iLen	= m_lfield;
						break;
					case 'N':
						iLen	= m_lfield;
						break;
					case 'L':
						iLen	= m_lfield;
						break;
					case 'F':
						iLen	= m_lfield;
						break;
					case 'E':
					default:
						iLen	= m_lfield;
						break;
				}
				return iLen;
			}
		}
		#endregion

	}
	#endregion

	#region Class CHeader
	/// <summary>
	/// Fixed file header of 1+3+4+2+2+20 = 32 bytes, written in the field order below.
	/// </summary>
	public class CHeader
	{
		private byte			m_flag;			// 1
		private byte[]			m_date;			// 3
		private int				m_nrec;			// 4
		private short			m_lheader;		// 2
		private short			m_lrec;			// 2
		private byte[]			m_reserve;		// 20

		#region Constructor
		/// <summary>
		/// CHeader の新しいインスタンスを初期化する
		/// </summary>
		public CHeader()
		{
			m_date	    = new byte[3];
			m_reserve	= new byte[20];
			m_lrec		= 0;
			m_lheader	= 0;
			// A new header starts with the flag byte 0x03. A header read from a file keeps the
			// byte it read.
			m_flag		= 0x03;
		}
		/// <summary>
		/// CHeader の新しいインスタンスを初期化する
		/// </summary>
		/// <param name="lRecordCount">レコ－ド数</param>
		/// <param name="nHeader">ヘッダ長さ</param>
		/// <param name="sRecordLength">レコード長さ</param>
		public CHeader(int lRecordCount,short nHeader,short sRecordLength)         
		{
			m_date	    = new byte[3];
			m_reserve	= new byte[20];
			m_nrec		= lRecordCount;
			m_lrec		= sRecordLength;
			m_lheader	= nHeader;
			m_flag		= 0x03;
		}
		/// <summary>
		/// CHeader の新しいインスタンスを初期化する
		/// </summary>
		/// <param name="br">BinaryReaderオブジェクト</param>
		public CHeader(BinaryReader br)
		{
			m_date	    = new byte[3];
			m_reserve	= new byte[20];
			m_lrec		= 0;
			m_lheader	= 0;
			try
			{
				// Rewinds the stream so the header is always read from offset 0, whatever position
				// the reader had.
				br.BaseStream.Seek(0, SeekOrigin.Begin);
			}
			catch(Exception e)
			{
				throw e;
			}
			try
			{
				m_flag		= br.ReadByte();
				m_date		= br.ReadBytes(3);
				m_nrec		= br.ReadInt32();
				m_lheader	= br.ReadInt16();
				m_lrec		= br.ReadInt16();
				m_reserve	= br.ReadBytes(20);
			}
			catch(Exception e)
			{
				throw e;
			}
		}
		#endregion 

		#region WriteHeader
		/// <summary>
		/// ヘッダの書き込みを行う
		/// </summary>
		/// <param name="bw">BinaryWriterオブジェクト</param>
		/// <returns>成功の場合true</returns>
		public bool WriteHeader(BinaryWriter bw)
		{
			// The date bytes read from the file are not written back. The current date is stored
			// instead as year minus 1900, month and day, one byte each.
			DateTime	CDt		= DateTime.Now;
			byte[]		bToday	= new byte[3];

			bToday[0]	= (byte)(CDt.Year - 1900);
			bToday[1]	= (byte)(CDt.Month);
			bToday[2]	= (byte)(CDt.Day);

			try
			{
				bw.Write(m_flag);
				bw.Write(bToday);
				bw.Write(m_nrec);
				bw.Write(m_lheader);
				bw.Write(m_lrec);
				bw.Write(m_reserve);
			}
			catch(Exception e)
			{
				throw e;
			}
			return true;
		}
		/// <summary>
		/// レコード数、ヘッダ長さ、レコード長さを書き込む内容に合わせる
		/// </summary>
		/// <param name="lRecordCount">レコ－ド数</param>
		/// <param name="nHeader">ヘッダ長さ</param>
		/// <param name="sRecordLength">レコード長さ</param>
		public void SetLength(int lRecordCount,short nHeader,short sRecordLength)
		{
			// Called before every write, so the header reflects the current row count and layout
			// rather than the values read from the file.
			m_nrec		= lRecordCount;
			m_lrec		= sRecordLength;
			m_lheader	= nHeader;
		}
		#endregion
	
		#region プロパティ
		/// <summary>
		/// レコード数
		/// </summary>
		public long RecordCount
		{
			get{return m_nrec;}
		}
		/// <summary>
		/// フィールド数
		/// </summary>
		public int FieldCount
		{
			// Header length is 32 header bytes, plus 32 per descriptor, plus one terminator byte.
			// For example, 3 fields give 33+96=129, and (129-33)/32=3.
			get{return (m_lheader-33)/32;}
		}
		/// <summary>
		/// レコード長さ
		/// </summary>
		public long RecordLength
		{
			get{return m_lrec;}
		}
		#endregion

	}
	#endregion

	#region Class CdBase
	public class CdBase
	{
		/// <summary>
		/// Table filled by OpenDatabase or CreateDataTable and written by WriteDatabase.
		/// </summary>
		private DataTable	m_dt;
		/// <summary>
		/// Null until a file is opened or written. Once set, it is reused by later writes.
		/// </summary>
		private CHeader		m_header;
		private ArrayList	m_FieldInfos;

		#region Constructor
		/// <summary>
		/// CdBase の新しいインスタンスを初期化する
		/// </summary>
		public CdBase()
		{
			m_FieldInfos = new ArrayList();
		}
		#endregion

		#region OpenDatabase
		/// <summary>
		/// dBaseファイルを開き、DataTableを作成する
		/// </summary>
		/// <param name="strFileName">dBaseファイル名</param>
		/// <returns>成功の場合はデータテーブル。失敗の場合はnull</returns>
		/// <exception cref="IOException">IOExceptionが発生します</exception>
		///	<exception cref="Excepion">Excepionが発生します</exception>
		///	<exception cref="InvalidExpressionException">InvalidExpressionExceptionが発生します</exception>
		public DataTable OpenDatabase(string strFileName)
		{
			FileStream		fs		= null;
			BinaryReader	br		= null;
			int				i;
			string			strFName;
			int				iCnt;

			iCnt	= 0;
			// A missing file returns null rather than throwing.
			if(File.Exists(strFileName) == false)
			{
				return null;
			}

			try
			{
				fs = new FileStream(strFileName,FileMode.Open,FileAccess.Read,FileShare.Read);
			}
			catch(Exception e)
			{
				throw e;
			}
 
			try
			{
				br = new BinaryReader(fs);
			}
			catch(Exception e)
			{
				throw e;
			}
			try
			{
				// Reading the header rewinds the stream, and the descriptors follow directly after
				// its 32 bytes.
				m_header	= new CHeader(br);	// dBaseヘッダーの読み込み

				m_FieldInfos = new ArrayList(m_header.FieldCount);
				for(i=0;i<m_header.FieldCount;i++)
				{
					CFieldInfo fi = new CFieldInfo(br);
					m_FieldInfos.Add(fi);
				}

				m_dt	= new DataTable();
				foreach(CFieldInfo fi in m_FieldInfos)
				{
					try
					{
						strFName	= fi.Name;
						// A duplicate field name gets a generated name from a counter that
						// advances only on duplicates. The first duplicate becomes 列0 and the next
						// becomes 列1.
						if(m_dt.Columns.Contains(strFName))
						{
							strFName	= string.Format("列{0}",iCnt);
							iCnt++;
						}
						// CFieldInfo.Type yields only these six DbType values, so every field gets
						// a column. Column i therefore matches descriptor i, which ReadRecords
						// relies on.
						switch(fi.Type)
						{
							case DbType.String:
								m_dt.Columns.Add(strFName,Type.GetType("System.String"));
								break;
							case DbType.Date:
								m_dt.Columns.Add(strFName,Type.GetType("System.DateTime"));
								break;
							case DbType.Int16:
								m_dt.Columns.Add(strFName,Type.GetType("System.Int16"));
								break;
							case DbType.Int32:
								m_dt.Columns.Add(strFName,Type.GetType("System.Int32"));
								break;
							case DbType.Double:
								m_dt.Columns.Add(strFName,Type.GetType("System.Double"));
								break;
							case DbType.Boolean:
								m_dt.Columns.Add(strFName,Type.GetType("System.Boolean"));
								break;
						}
					}
					catch(InvalidExpressionException e)
					{
						throw e;
					}
				}
				// Skips the terminator byte after the descriptors, leaving the stream at the first
				// record's deletion flag.
				br.BaseStream.Seek(1,SeekOrigin.Current); //1barte都飛ばす

				ReadRecords(br);
			}
			finally
			{
				br.Close();
				fs.Close();
			}

			br	= null;
			fs	= null;

			return m_dt;
		}
		/// <summary>
		/// Reads m_header.RecordCount records in sequence, each a flag byte followed by each
		/// field's fixed-width bytes, and converts values by field type. Returns the number of
		/// records read, deleted ones included.
		/// </summary>
		private int ReadRecords(System.IO.BinaryReader br)
		{
			int			i,j;
			DataRow		Row;
			int			iRecordCount	= 0;		// レコード数
			byte[][]	bColumn;
			Encoding	encoding		= Encoding.GetEncoding("Shift_JIS");
			string		strTemp;
			short		iTemp			= 0;
			int			ilTemp			= 0;
			double		dTemp			= 0;
			int			iYear			= 0;
			int			iMonth			= 0;
			int			iDay			= 0;
			bool		bDeleted		= false;	// 削除フラグ

			// One buffer per field, sized to that field's width.
			bColumn		= new byte[m_FieldInfos.Count][];
			i = 0;
			foreach(CFieldInfo fi in m_FieldInfos)
			{
				bColumn[i]	= new byte[fi.Len];
				i++;
			}

			for(iRecordCount=0;iRecordCount<m_header.RecordCount;iRecordCount++)
			{
				Row = m_dt.NewRow();
				try
				{
					// '*' marks a deleted record. Its fields are still read so the stream stays
					// aligned, but the row is never added.
					bDeleted	= (br.ReadChar() == '*');
				}
				catch(IOException e)
				{
					throw e;
				}
				catch(Exception e)
				{
					throw e;
				}
				for(i=0;i<m_FieldInfos.Count;i++)
				{
					try
					{
						bColumn[i]	= br.ReadBytes(bColumn[i].Length);
						// Text ends at the first zero byte or at the field width, and surrounding
						// spaces are then trimmed.
						for(j=0;j<bColumn[i].Length;j++)
						{
							if(bColumn[i][j] == 0x00)
							{
								break;
							}
						}
						strTemp	= encoding.GetString(bColumn[i],0,j);
						strTemp	= strTemp.Trim();
						switch(((CFieldInfo)m_FieldInfos[i]).Type)
						{
							case DbType.String:
								Row[i]	= strTemp;
								break;
							case DbType.Date:
								// Dates are expected as 8 characters, YYYYMMDD. Any other length,
								// or a zero year, month or day, leaves the cell as DBNull.
								// Non-digits make int.Parse throw, and that exception is rethrown
								// below.
								if((strTemp != null)&&(strTemp.Length > 0)&&(strTemp.Length == 8))
								{
									iYear	= int.Parse(strTemp.Substring(0,4));
									iMonth	= int.Parse(strTemp.Substring(4,2));
									iDay	= int.Parse(strTemp.Substring(6,2));
									if((iYear != 0)&&(iMonth != 0)&&(iDay != 0))
									{
										Row[i]	= new DateTime(iYear,iMonth,iDay);
									}
								}
								break;
							case DbType.Int16:
								// Integer text goes through double.Parse and then Convert.ToInt16.
								// IsNumeric with false rejects a decimal point, so "12.5" becomes
								// 0 while "-7" becomes -7. Overflow beyond Int16 is caught and
								// gives 0.
								if(IsNumeric(strTemp,false))
								{
									try
									{
										iTemp	= Convert.ToInt16(double.Parse(strTemp));
									}
									catch(Exception)
									{
										iTemp = 0;
									}
								}
								else
								{
									iTemp = 0;
								}
								Row[i]	= iTemp;
								break;
							case DbType.Int32:
								if(IsNumeric(strTemp,false))
								{
									try
									{
										ilTemp	= Convert.ToInt32(double.Parse(strTemp));
									}
									catch(Exception)
									{
										ilTemp = 0;
									}
								}
								else
								{
									ilTemp = 0;
								}
								Row[i]	= ilTemp;
								break;
							case DbType.Double:
								if(IsNumeric(strTemp,true))
								{
									try
									{
										dTemp	= Convert.ToDouble(strTemp);
									}
									catch(Exception)
									{
										dTemp = 0;
									}
								}
								else
								{
									dTemp = 0;
								}
								Row[i]	= dTemp;
								break;
							case DbType.Boolean:
								// Blank or '?' gives 0, a leading Y, y, T or t gives 1, and any
								// other character gives 0.
								if((strTemp.Length == 0)||(strTemp[0] == '?'))
								{
									Row[i]	= 0;
								}
								else if((strTemp[0] == 'Y')||(strTemp[0] == 'y')||(strTemp[0] == 'T')||(strTemp[0] == 't'))
								{
									Row[i]	= 1;
								}
								else if((strTemp[0] == 'N')||(strTemp[0] == 'n')||(strTemp[0] == 'F')||(strTemp[0] == 'f'))
								{
									Row[i]	= 0;
								}
								else
								{
									Row[i]	= 0;
								}
								break;
						}
				}
					catch(IOException e)
					{
						throw e;
					}
					catch(Exception e)
					{
						throw e;
					}
				}
				if(bDeleted == false)
				{
					m_dt.Rows.Add(Row);
				}
			}
			return iRecordCount;
		}
		#endregion

		#region WriteDatabase
		/// <summary>
		/// DataTableの内容をDBaseファイルに書き込む
		/// </summary>
		/// <param name="strFileName">データベース名</param>
		/// <returns>成功の場合true</returns>
		/// <exception cref="IOException">IOExceptionが発生します</exception>
		/// <exception cref="Exception">Exceptionが発生します</exception>
		public bool WriteDatabase(string strFileName)
		{
			// Writes the header, the descriptors, a terminator and all rows of m_dt, in that
			// order. m_dt must exist, and its columns must line up with m_FieldInfos by position.
			FileStream		fs		= null;
			BinaryWriter	bw		= null;
			
			// An existing file is truncated and overwritten; otherwise a new file is created.
			if(File.Exists(strFileName))
			{
				try
				{
					fs = new FileStream(strFileName,FileMode.Create,FileAccess.Write,FileShare.Read);
				}
				catch(Exception e)
				{
					throw e;
				}
			}
			else
			{
				try
				{
					fs = new FileStream(strFileName,FileMode.CreateNew,FileAccess.Write,FileShare.Read);
				}
				catch(Exception e)
				{
					throw e;
				}
			}
			try
			{
				bw = new BinaryWriter(fs);
			}
			catch(Exception e)
			{
				throw e;
			}
			// ヘッダーの作成
			short	iRecordLen			= 1;			// レコード長さ
			// Record length is the deletion byte plus each field width; header length is 32 bytes,
			// plus 32 per field, plus the terminator. Two fields of widths 10 and 8 give 19 and
			// 97.
			short	iHeaderLen			= 33;			// ヘッダー長さ
			foreach(CFieldInfo fi in m_FieldInfos)
			{
				iRecordLen	+= (short)fi.Len;
				iHeaderLen	+= 32;
			}
			if(iRecordLen == 0)
			{
				bw.Close();
				fs.Close();
				return false;
			}
			// A header read by OpenDatabase is reused, keeping its flag and reserved bytes, with
			// only the counts and lengths replaced.
			if(m_header == null)
			{
				m_header = new CHeader(m_dt.Rows.Count,iHeaderLen,iRecordLen);
			}
			else
			{
				m_header.SetLength(m_dt.Rows.Count,iHeaderLen,iRecordLen);
			}
			try
			{
				m_header.WriteHeader(bw);

				// フィールド情報の作成
				foreach(CFieldInfo fi in m_FieldInfos)
				{
					fi.WriteField(bw);
				}
				// 0x0d ends the descriptor list. OpenDatabase skips this byte when reading.
				bw.Write((byte)0x0d);

				// レコードの作成
				try
				{	
					WriteRecords(bw);
				}
				catch(Exception e)
				{
					throw e;
				}
				bw.Flush();
			}
			finally
			{
				bw.Close();
				fs.Close();
			}

			return true;
		}
		/// <summary>
		/// Writes every row of m_dt as one fixed-length record and returns the number of rows
		/// written.
		/// </summary>
		private int WriteRecords(System.IO.BinaryWriter bw)
		{
			int				iRecordCount	= 0;
			int				i,j,k;
			CFieldInfo		CFi	= null;
			byte[]			bRecords;
			byte[]			bColumn;
			Encoding		encoding		= Encoding.GetEncoding("Shift_JIS");
			string			strTemp;
			int				iLen			= 0;
			int				ik				= 0;
			int				iAddress		= 0;

			bRecords	= new byte[m_header.RecordLength];

			for(i=0;i<m_dt.Rows.Count;i++)
			{
				// Each record starts as all spaces, so byte 0 reads as not deleted and short or
				// empty values are space-padded.
				for(j=0;j<bRecords.Length;j++)
				{
					bRecords[j]	= 0x20;
				}
				iAddress	= 1;
				for(j=0;j<m_FieldInfos.Count;j++)
				{
					CFi			= (CFieldInfo)m_FieldInfos[j];
					// Dates become yyyyMMdd text to match the reader. Other values use ToString,
					// so DBNull gives an empty string and leaves the field blank.
					strTemp		= (m_dt.Rows[i][j] is DateTime)? ((DateTime)m_dt.Rows[i][j]).ToString("yyyyMMdd") : m_dt.Rows[i][j].ToString();
					bColumn		= encoding.GetBytes(strTemp);
					// Bytes beyond the field width are dropped, so a 12-byte value in a 10-wide
					// field keeps its first 10 bytes. Values are left-aligned.
					if(bColumn.Length > CFi.Len)
					{
						iLen	= CFi.Len;
					}
					else
					{
						iLen	= bColumn.Length;
					}
					for(k=0,ik=iAddress;k<iLen;k++,ik++)
					{
						bRecords[ik]	= bColumn[k];
					}
					// Fields are laid out back to back from offset 1, in descriptor order.
					iAddress += CFi.Len;
				}
				try
				{
					bw.Write(bRecords);
				}
				catch(Exception e)
				{
					throw e;
				}
				iRecordCount++;
			}
			return iRecordCount;
		}
		#endregion

		#region AddField
		/// <summary>
		/// フィールド情報を1件追加する
		/// </summary>
		/// <param name="fi">フィールド情報</param>
		/// <returns>フィールド総数</returns>
		public int AddField(CFieldInfo fi)
		{
			// Fields are kept in call order, which becomes the column order in CreateDataTable and
			// the byte order in written records.
			m_FieldInfos.Add(fi);
			return m_FieldInfos.Count;
		}
		#endregion

		#region 新規作成
		/// <summary>
		/// 新規データテーブルを作成する
		/// </summary>
		/// <returns>データテーブル</returns>
		public DataTable CreateDataTable()
		{
			// Any previous table is disposed and replaced, so rows in an earlier table are no
			// longer written.
			if(m_dt != null)
			{
				m_dt.Dispose();
			}

			m_dt	= new DataTable();

			Type	tp;
			foreach(CFieldInfo fi in m_FieldInfos)
			{
				// Int16 is the fallback for any unlisted DbType. Decimal is never produced by
				// CFieldInfo.Type.
				tp = Type.GetType("System.Int16");
				switch(fi.Type)
				{
					case DbType.String:
						tp	= Type.GetType("System.String");
						break;
					case DbType.Date:
						tp	= Type.GetType("System.DateTime");
						break;
					case DbType.Int16:
						tp	= Type.GetType("System.Int16");
						break;
					case DbType.Int32:
						tp	= Type.GetType("System.Int32");
						break;
					case DbType.Double:
						tp	= Type.GetType("System.Double");
						break;
					case DbType.Decimal:
						tp	= Type.GetType("System.Decimal");
						break;
					case DbType.Boolean:
						tp	= Type.GetType("System.Boolean");
						break;
				}
				// Names are used as they stand here, with none of the duplicate renaming that
				// OpenDatabase does.
				m_dt.Columns.Add(fi.Name,tp);
			}
			return m_dt;
		}
		#endregion

		#region IsNumeric
		/// <summary>
		/// 引数で指定した文字列が数値か判定する。
		/// 文字列を数値に変換できる場合、True を返します。
		/// 文字列（null または 空の文字列を含む）を数値に変換できない場合、False を返します。
		/// </summary>
		/// <param name="strValue">判定する文字列</param>
		/// <param name="bDecimal">bDecimal == true 小数点の場合はOK</param>
		private bool IsNumeric(string strValue,bool bDecimal)
		{
			char[]	cWork;
			bool	bRet	= true;

			// Empty text returns false.
			if(strValue.Length == 0)
			{
				return false;
			}
			cWork	= strValue.ToCharArray();
			for(int i=0;i<cWork.Length;i++)
			{
				char	c	= cWork[i];
				// A '-' is accepted only as the first character and digits anywhere. With bDecimal
				// true, '.', 'E', 'e' and '+' are also accepted anywhere, so "-1.5e+3" passes,
				// while "-1.5" fails when bDecimal is false.
				if(i == 0 && c == '-')
				{
					continue;
				}
				if(char.IsNumber(c))
				{
					continue;
				}
				if(bDecimal == true)
				{
					switch(c)
					{
						case '.':
						case 'E':
						case 'e':
						case '+':
							continue;
						default:
							bRet	= false;
							break;
					}
					break;
				}
				bRet = false;
				break;
			}

			return bRet;
		}
		#endregion

		#region プロパティ
		/// <summary>
		/// フィールド情報配列
		/// </summary>
		public ArrayList CFieldInfos
		{
			get
			{
				// Returns the live list, so changes made by a caller affect later table creation
				// and writes.
				return m_FieldInfos;
			}
		}
		#endregion
	}
	#endregion
}
