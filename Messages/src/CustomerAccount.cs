/*
 * Holds one customer bank account record and converts it between a compact binary stream, a
 * database row and SQL command parameters. Every public setter raises a shared change flag when
 * the new value differs from the old one, and Write and the stream constructor carry that flag
 * along. The binary format has no field tags, so Write and the stream constructor must keep
 * exactly the same field order. On the SQL side, AddParametersSql must create the parameters on a
 * command before FillParameters assigns their values.
 */
using System;
using System.Data.Common;
using System.Runtime.Serialization;
using System.Data.SqlClient;
using System.Data;
using System.IO;
using Velvotra.Serialization;

namespace Velvotra.Messages {

	[DataContract]
	public class CustomerAccount : ISerializable {
		[DataMember(Name = "_organizationAccounts_Id")]
		private int _organizationAccounts_Id;

		[DataMember(Name = "_cust_Id")]
		private int _cust_Id;

		[DataMember(Name = "_isAuthorizedAgency")]
		private bool _isAuthorizedAgency;

		[DataMember(Name = "_bankName")]
		private string _bankName;

		[DataMember(Name = "_bIK")]
		private string _bIK;

		[DataMember(Name = "_paymentAccount")]
		private string _paymentAccount;

		[DataMember(Name = "_corrAccount")]
		private string _corrAccount;

		[DataMember(Name = "_personalAccount")]
		private string _personalAccount;

		[DataMember(Name = "_bankAddress")]
		private string _bankAddress;

		[DataMember(Name = "_type")]
		private string _type;

		[DataMember(Name = "_fromOOS")]
		private bool _fromOOS;

		[DataMember(Name = "_actual")]
		private bool _actual;

		[DataMember(Name = "_banned")]
		private bool _banned;

		[DataMember(Name = "_isDefault")]
		private bool _isDefault;


		/// <summary>
		/// Set to true by any setter that gets a value different from the current one, and no code
		/// here clears it, so once raised it stays raised. It is part of the binary format, so a
		/// copy rebuilt from a stream reports the same state as the instance that wrote it.
		/// </summary>
		private bool _IsChanged;

		public int OrganizationAccounts_Id {
			get { return _organizationAccounts_Id; }
			set {
				// The flag is raised only on a real change: assigning 5 when the id is already 5
				// leaves IsChanged() as it was.
				if( _organizationAccounts_Id != value ) {
					_IsChanged = true;
				}
				_organizationAccounts_Id = value;
			}
		}

		/// <summary>
		/// A read-only alias that goes through the Cust_Id getter, so both return the same value.
		/// </summary>
		public int CustomerId{
			get { return Cust_Id; }
		}

		public int Cust_Id {
			get { return _cust_Id; }
			set {
				if( _cust_Id != value ) {
					_IsChanged = true;
				}
				_cust_Id = value;
			}
		}

		public bool IsAuthorizedAgency {
			get { return _isAuthorizedAgency; }
			set {
				if( _isAuthorizedAgency != value ) {
					_IsChanged = true;
				}
				_isAuthorizedAgency = value;
			}
		}

		public string BankName {
			get { return _bankName; }
			set {
				// String inequality compares contents, so assigning an equal but separate string
				// does not flag a change, while switching between null and "" does.
				if( _bankName != value ) {
					_IsChanged = true;
				}
				_bankName = value;
			}
		}

		public string BIK {
			get { return _bIK; }
			set {
				if( _bIK != value ) {
					_IsChanged = true;
				}
				_bIK = value;
			}
		}

		public string PaymentAccount {
			get { return _paymentAccount; }
			set {
				if( _paymentAccount != value ) {
					_IsChanged = true;
				}
				_paymentAccount = value;
			}
		}

		public string CorrAccount {
			get { return _corrAccount; }
			set {
				if( _corrAccount != value ) {
					_IsChanged = true;
				}
				_corrAccount = value;
			}
		}

		public string PersonalAccount {
			get { return _personalAccount; }
			set {
				if( _personalAccount != value ) {
					_IsChanged = true;
				}
				_personalAccount = value;
			}
		}

		public string BankAddress {
			get { return _bankAddress; }
			set {
				if( _bankAddress != value ) {
					_IsChanged = true;
				}
				_bankAddress = value;
			}
		}

		public string Type {
			get { return _type; }
			set {
				if( _type != value ) {
					_IsChanged = true;
				}
				_type = value;
			}
		}

		public bool FromOOS {
			get { return _fromOOS; }
			set {
				if( _fromOOS != value ) {
					_IsChanged = true;
				}
				_fromOOS = value;
			}
		}

		public bool Actual {
			get { return _actual; }
			set {
				if( _actual != value ) {
					_IsChanged = true;
				}
				_actual = value;
			}
		}

		public bool Banned {
			get { return _banned; }
			set {
				if( _banned != value ) {
					_IsChanged = true;
				}
				_banned = value;
			}
		}

		public bool IsDefault {
			get { return _isDefault; }
			set {
				if( _isDefault != value ) {
					_IsChanged = true;
				}
				_isDefault = value;
			}
		}

		public CustomerAccount() { }

		/// <summary>
		/// Reads the fields in the order Write emits them: two Int32 values, a boolean, then seven
		/// strings, each preceded by a presence boolean, then five booleans. A string whose
		/// presence flag is false stays null. If the stream ends early, ReadInt32, ReadBoolean or
		/// ReadString throws and no object is returned.
		/// </summary>
		public CustomerAccount( Stream stream ) {
			BinaryReader reader = new BinaryReader( stream );

			_organizationAccounts_Id = reader.ReadInt32();
			_cust_Id = reader.ReadInt32();
			_isAuthorizedAgency = reader.ReadBoolean();
			if( reader.ReadBoolean() ) {
				_bankName = reader.ReadString();
			}

			if( reader.ReadBoolean() ) {
				_bIK = reader.ReadString();
			}

			if( reader.ReadBoolean() ) {
				_paymentAccount = reader.ReadString();
			}

			if( reader.ReadBoolean() ) {
				_corrAccount = reader.ReadString();
			}

			if( reader.ReadBoolean() ) {
				_personalAccount = reader.ReadString();
			}

			if( reader.ReadBoolean() ) {
				_bankAddress = reader.ReadString();
			}

			if( reader.ReadBoolean() ) {
				_type = reader.ReadString();
			}

			_fromOOS = reader.ReadBoolean();
			_actual = reader.ReadBoolean();
			_banned = reader.ReadBoolean();
			// The change flag sits between Banned and IsDefault in the format, so moving it here
			// or in Write would shift the value read for IsDefault.
			_IsChanged = reader.ReadBoolean();
			_isDefault = reader.ReadBoolean();
		}

		/// <summary>
		/// Builds an account from the current row and finds columns by name, so their order in the
		/// query does not matter, but a missing column makes GetOrdinal throw. NULL text columns
		/// become "" rather than null. The Int32 and boolean columns are read without a NULL check,
		/// so they must hold values. Type and IsAuthorizedAgency are not read and keep their
		/// defaults, null and false, and the change flag stays false.
		/// </summary>
		public CustomerAccount( DbDataReader reader ) {
			_organizationAccounts_Id = reader.GetInt32( reader.GetOrdinal( "OrganizationAccounts_Id" ) );
			_cust_Id = reader.GetInt32( reader.GetOrdinal( "Cust_Id" ) );

			int n;
			n = reader.GetOrdinal( "BankName" );
			_bankName = !reader.IsDBNull( n ) ? reader.GetString( n ) : "";

			n = reader.GetOrdinal( "BIK" );
			_bIK = !reader.IsDBNull( n ) ? reader.GetString( n ) : "";

			n = reader.GetOrdinal( "PaymentAccount" );
			_paymentAccount = !reader.IsDBNull( n ) ? reader.GetString( n ) : "";

			n = reader.GetOrdinal( "CorrAccount" );
			_corrAccount = !reader.IsDBNull( n ) ? reader.GetString( n ) : "";

			n = reader.GetOrdinal( "PersonalAccount" );
			_personalAccount = !reader.IsDBNull( n ) ? reader.GetString( n ) : "";

			n = reader.GetOrdinal( "BankAddress" );
			_bankAddress = !reader.IsDBNull( n ) ? reader.GetString( n ) : "";

			_fromOOS = reader.GetBoolean( reader.GetOrdinal( "FromOOS" ) );
			_actual = reader.GetBoolean( reader.GetOrdinal( "Actual" ) );
			_banned = reader.GetBoolean( reader.GetOrdinal( "Banned" ) );
			_isDefault = reader.GetBoolean( reader.GetOrdinal( "IsDefault" ) );
		}

		/// <summary>
		/// Returns true while OrganizationAccounts_Id is 0, which is its value after the
		/// parameterless constructor.
		/// </summary>
		public bool IsNew() {
			return (OrganizationAccounts_Id == 0);
		}

		public bool IsChanged() {
			return _IsChanged;
		}

		public void Write( Stream stream ) {
			BinaryWriter writer = new BinaryWriter( stream );			
			
			writer.Write( _organizationAccounts_Id );
			writer.Write( _cust_Id );
			writer.Write( _isAuthorizedAgency );

			// A null string costs one byte (false). "AB" costs one byte for true, one
			// length-prefix byte and two UTF-8 bytes, because BinaryWriter prefixes each string
			// with its length.
			writer.Write( _bankName != null );
			if( _bankName != null ) {
				writer.Write( _bankName );
			}

			writer.Write( _bIK != null );
			if( _bIK != null ) {
				writer.Write( _bIK );
			}

			writer.Write( _paymentAccount != null );
			if( _paymentAccount != null ) {
				writer.Write( _paymentAccount );
			}

			writer.Write( _corrAccount != null );
			if( _corrAccount != null ) {
				writer.Write( _corrAccount );
			}

			writer.Write( _personalAccount != null );
			if( _personalAccount != null ) {
				writer.Write( _personalAccount );
			}

			writer.Write( _bankAddress != null );
			if( _bankAddress != null ) {
				writer.Write( _bankAddress );
			}

			writer.Write( _type != null );
			if( _type != null ) {
				writer.Write( _type );
			}

			writer.Write( _fromOOS );
			writer.Write( _actual );
			writer.Write( _banned );
			writer.Write( _IsChanged );
			writer.Write( _isDefault );
		}

		/// <summary>
		/// Returns false for null or any other type, and otherwise returns false at the first field
		/// that differs. Strings compare by content, so null and "" count as different. For
		/// example, an account loaded from the database with no bank name holds "". One read from a
		/// stream that was written with a null BankName holds null. Those two are unequal even when
		/// their ids match.
		/// </summary>
		public override bool Equals( Object o ) {
			if( !(o is CustomerAccount) ) {
				return false;
			}

			CustomerAccount comparer = (CustomerAccount)o;

			if( this._organizationAccounts_Id != comparer._organizationAccounts_Id ) {
				return false;
			}
			if( this._cust_Id != comparer._cust_Id ) {
				return false;
			}
			if( this._bankName != comparer._bankName ) {
				return false;
			}
			if( this._bIK != comparer._bIK ) {
				return false;
			}
			if( this._paymentAccount != comparer._paymentAccount ) {
				return false;
			}
			if( this._corrAccount != comparer._corrAccount ) {
				return false;
			}
			if( this._personalAccount != comparer._personalAccount ) {
				return false;
			}
			if( this._type != comparer._type ) {
				return false;
			}
			if( this._fromOOS != comparer._fromOOS ) {
				return false;
			}
			if( this._actual != comparer._actual ) {
				return false;
			}
			if( this._banned != comparer._banned ) {
				return false;
			}
			if( this._isDefault != comparer._isDefault ) {
				return false;
			}
			return true;
		}

		#region SQL Parameters
		/// <summary>
		/// Registers the parameters that FillParameters later looks up by name, so it must run on
		/// the command first, since looking up a name that was never added throws. In SqlClient,
		/// VarChar with size -1 means varchar(max).
		/// </summary>
		public static void AddParametersSql( SqlCommand command ) {
			command.Parameters.Add( new SqlParameter( "@OrganizationAccounts_Id", SqlDbType.Int, 4 ) );
			command.Parameters.Add( new SqlParameter( "@Cust_Id", SqlDbType.Int, 4 ) );
			command.Parameters.Add( new SqlParameter( "@BankName", SqlDbType.VarChar, -1 ) );
			command.Parameters.Add( new SqlParameter( "@BIK", SqlDbType.VarChar, -1 ) );
			command.Parameters.Add( new SqlParameter( "@PaymentAccount", SqlDbType.VarChar, -1 ) );
			command.Parameters.Add( new SqlParameter( "@CorrAccount", SqlDbType.VarChar, -1 ) );
			command.Parameters.Add( new SqlParameter( "@PersonalAccount", SqlDbType.VarChar, -1 ) );
			command.Parameters.Add( new SqlParameter( "@BankAddress", SqlDbType.VarChar, -1 ) );
			command.Parameters.Add( new SqlParameter( "@Actual", SqlDbType.Bit ) );
			command.Parameters.Add( new SqlParameter( "@Banned", SqlDbType.Bit ) );
			command.Parameters.Add( new SqlParameter( "@IsDefault", SqlDbType.Bit ) );
		}

		/// <summary>
		/// Sends null strings as "" rather than DBNull, which matches the way the DbDataReader
		/// constructor turns NULL into "". The three bit parameters take their values straight from
		/// the fields.
		/// </summary>
		public void FillParameters( SqlCommand command ) {
			command.Parameters["@OrganizationAccounts_Id"].Value = OrganizationAccounts_Id;
			command.Parameters["@Cust_Id"].Value = Cust_Id;
			command.Parameters["@BankName"].Value = (BankName == null ? "" : BankName);
			command.Parameters["@BIK"].Value = (BIK == null ? "" : BIK);
			command.Parameters["@PaymentAccount"].Value = (PaymentAccount == null ? "" : PaymentAccount);
			command.Parameters["@CorrAccount"].Value = (CorrAccount == null ? "" : CorrAccount);
			command.Parameters["@PersonalAccount"].Value = (PersonalAccount == null ? "" : PersonalAccount);
			command.Parameters["@BankAddress"].Value = (BankAddress == null ? "" : BankAddress);
			command.Parameters["@Actual"].Value = _actual;
			command.Parameters["@Banned"].Value = _banned;
			command.Parameters["@IsDefault"].Value = _isDefault;
		}
		#endregion

	}
}
