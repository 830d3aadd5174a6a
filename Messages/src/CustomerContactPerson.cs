/*
 * Holds one customer contact person and converts it between a binary stream, a database row and
 * SQL command parameters. The binary form starts with one flag byte that marks which of the five
 * strings are present, so Write and the stream constructor must agree on the bit positions and on
 * the field order. The SQL side pairs a declaration script with AddParameters, which must run on a
 * command before FillParameters.
 */
using System;
using System.IO;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Reflection;
using System.Runtime.Serialization;
using Velvotra.Serialization;

namespace Velvotra.Messages {
 	[DataContract] 
	public class CustomerContactPerson : ISerializable {
		#region Конструкторы и методы сериализации
		public CustomerContactPerson() { }

		/// <summary>
		/// Reads the flag byte, then the Int32 id, then only the strings whose bit is set, in the
		/// order post, name, phone, e-mail, comment. Any absent string stays null.
		/// </summary>
		public CustomerContactPerson( Stream stream ) {
			byte[] options = new byte[1];
			var reader = new BinaryReader( stream );
			options[0] = reader.ReadByte();

			_contactPersons_Id = reader.ReadInt32();

			if( (options[0] & 1) != 0 )
				_post = reader.ReadString();

			if( (options[0] & 2) != 0 )
				_name = reader.ReadString();

			if( (options[0] & 4) != 0 )
				_phone = reader.ReadString();

			if( (options[0] & 8) != 0 )
				_eMail = reader.ReadString();

			if( (options[0] & 16) != 0 )
				_comment = reader.ReadString();

		}

		/// <summary>
		/// Reads columns by position, not by name, so the query must return the id, post, name,
		/// phone, e-mail and comment in columns 0 to 5. A NULL leaves the field at its default, 0
		/// or null, whereas CustomerAccount substitutes "" for NULL.
		/// </summary>
		public CustomerContactPerson( DbDataReader reader ) {
			if( !reader.IsDBNull( 0 ) )
				_contactPersons_Id = reader.GetInt32( 0 );
			if( !reader.IsDBNull( 1 ) )
				_post = reader.GetString( 1 );
			if( !reader.IsDBNull( 2 ) )
				_name = reader.GetString( 2 );
			if( !reader.IsDBNull( 3 ) )
				_phone = reader.GetString( 3 );
			if( !reader.IsDBNull( 4 ) )
				_eMail = reader.GetString( 4 );
			if( !reader.IsDBNull( 5 ) )
				_comment = reader.GetString( 5 );
		}

		/// <summary>
		/// Bit i of the flag byte marks the i-th string as present. For example, with only Post and
		/// Phone set the byte is 1 | 4 = 5, and the stream then holds 5, the id, and those two
		/// strings.
		/// </summary>
		public void Write( Stream stream ) {
			byte[] options = new byte[1];
			if( _post != null )
				options[0] |= 1;
			if( _name != null )
				options[0] |= 1 << 1;
			if( _phone != null )
				options[0] |= 1 << 2;
			if( _eMail != null )
				options[0] |= 1 << 3;
			if( _comment != null )
				options[0] |= 1 << 4;

			var writer = new BinaryWriter( stream );

			writer.Write( options[0] );

			writer.Write( _contactPersons_Id );

			if( _post != null )
				writer.Write( _post );

			if( _name != null )
				writer.Write( _name );

			if( _phone != null )
				writer.Write( _phone );

			if( _eMail != null )
				writer.Write( _eMail );

			if( _comment != null )
				writer.Write( _comment );
		}
		#endregion

		#region Поля
		[DataMember( Name = "_contactPersons_Id" )]
		private int _contactPersons_Id;

		[DataMember( Name = "_post" )]
		private string _post;

		[DataMember( Name = "_name" )]
		private string _name;

		[DataMember( Name = "_phone" )]
		private string _phone;

		[DataMember( Name = "_eMail" )]
		private string _eMail;

		[DataMember( Name = "_comment" )]
		private string _comment;		
		#endregion

		#region Свойства
		[DataMember( Name = "ContactPersons_Id" )]
		public int ContactPersons_Id {
			get { return _contactPersons_Id; }
			set { _contactPersons_Id = value; }
		}

		[DataMember( Name = "Post" )]
		public string Post {
			get { return _post; }
			set { _post = value; }
		}

		[DataMember( Name = "Name" )]
		public string Name {
			get { return _name; }
			set { _name = value; }
		}

		[DataMember( Name = "Phone" )]
		public string Phone {
			get { return _phone; }
			set { _phone = value; }
		}

		[DataMember( Name = "EMail" )]
		public string EMail {
			get { return _eMail; }
			set { _eMail = value; }
		}

		[DataMember( Name = "Comment" )]
		public string Comment {
			get { return _comment; }
			set { _comment = value; }
		}
		#endregion

		/// <summary>
		/// Returns false for null or any other type. Strings compare by content, so null and ""
		/// differ.
		/// </summary>
		public override bool Equals( Object o ) {
			if( !(o is CustomerContactPerson) ) {
				return false;
			}

			CustomerContactPerson comparer = (CustomerContactPerson)o;

			if( this._contactPersons_Id != comparer._contactPersons_Id ) {
				return false;
			}
			if( this._post != comparer._post ) {
				return false;
			}
			if( this._name != comparer._name ) {
				return false;
			}
			if( this._phone != comparer._phone ) {
				return false;
			}
			if( this._eMail != comparer._eMail ) {
				return false;
			}
			if( this._comment != comparer._comment ) {
				return false;
			}
			return true;
		}

		#region SQL
		/// <summary>
		/// SQL text that declares one variable per field and assigns each from a positional ?
		/// placeholder, in the same field order as the DbDataReader columns. A longer value is cut
		/// to the declared varchar length when it is assigned.
		/// </summary>
		[DataMember( Name = "ParametersDeclaration" )]
		public const string ParametersDeclaration =
@"
DECLARE @ContactPersons_Id int; SET @ContactPersons_Id = ?; DECLARE @Post varchar(250); SET @Post = ?; 
DECLARE @Name varchar(50); SET @Name = ?; DECLARE @Phone varchar(50); SET @Phone = ?; 
DECLARE @EMail varchar(50); SET @EMail = ?; DECLARE @Comment varchar(255); SET @Comment = ?; ";

		/// <summary>
		/// Creates the named parameters that FillParameters sets, and the name lookups there throw
		/// if these are missing. The VarChar parameters are created without a size.
		/// </summary>
		public static void AddParameters( SqlCommand command ) {
			command.Parameters.Add( new SqlParameter( "@ContactPersons_Id", SqlDbType.Int ) );
			command.Parameters.Add( new SqlParameter( "@Post", SqlDbType.VarChar ) );
			command.Parameters.Add( new SqlParameter( "@Name", SqlDbType.VarChar ) );
			command.Parameters.Add( new SqlParameter( "@Phone", SqlDbType.VarChar ) );
			command.Parameters.Add( new SqlParameter( "@EMail", SqlDbType.VarChar ) );
			command.Parameters.Add( new SqlParameter( "@Comment", SqlDbType.VarChar ) );
		}

		/// <summary>
		/// Walks the public properties by reflection and replaces each null value of a string
		/// property that has a public setter with "". Here those are the five string properties.
		/// This changes the object itself, so a later Write marks all five strings as present.
		/// </summary>
		public void PrepareStringParametrs() {
			foreach( var p in GetType().GetProperties() ) {
				if( p.PropertyType == typeof( string ) && p.CanWrite && p.GetSetMethod() != null ) {
					object value = p.GetValue( this, null );
					if( value == null ) {
						p.SetValue( this, "", null );
					}
				}
			}
		}

		public void FillParameters( SqlCommand command ) {
			// Runs before the values are copied, so this instance is modified as a side effect of
			// filling the command.
			PrepareStringParametrs();

			command.Parameters["@ContactPersons_Id"].Value = _contactPersons_Id;
			if( _post == null )
				command.Parameters["@Post"].Value = DBNull.Value;
			else
				command.Parameters["@Post"].Value = _post;
			if( _name == null )
				command.Parameters["@Name"].Value = DBNull.Value;
			else
				command.Parameters["@Name"].Value = _name;
			if( _phone == null )
				command.Parameters["@Phone"].Value = DBNull.Value;
			else
				command.Parameters["@Phone"].Value = _phone;
			if( _eMail == null )
				command.Parameters["@EMail"].Value = DBNull.Value;
			else
				command.Parameters["@EMail"].Value = _eMail;
			if( _comment == null )
				command.Parameters["@Comment"].Value = DBNull.Value;
			else
				command.Parameters["@Comment"].Value = _comment;
		}
		#endregion
	}
}
