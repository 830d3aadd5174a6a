/*
 * Carries one customer user record between three forms: a binary stream, a database row and an OLE
 * DB command. The stream constructor and Write must handle the fields in one fixed order, and most
 * strings go through the nullable helpers. The DbDataReader constructor maps columns by position.
 * To save a record, AddParameters first builds the positional parameter list on a command.
 * FillParameters then blanks null strings and copies every value in, matching the ? placeholders
 * of ParametersDeclaration.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Mail;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Security.AccessControl;
using System.Text;
using Velvotra.Common;
using System.Reflection;
using System.Data.Common;
using System.Data.OleDb;

namespace Velvotra.Messages
{
        [DataContract]
        public class CustomerUser : Velvotra.Serialization.ISerializable
        {
                [DataMember(Name = "UserId")]
                public string UserId { get; set; }
                [DataMember(Name = "Name")]
                public string Name { get; set; }
                [DataMember(Name = "Post")]
                public string Post { get; set; }
                [DataMember(Name = "PostInContractService")]
                public string PostInContractService { get; set; }
                [DataMember(Name = "Phone")]
                public string Phone { get; set; }                
                [DataMember(Name = "Email")]
                public string Email { get; set; }
                [DataMember(Name = "DisableReason")]
                public string DisableReason { get; set; }
                [DataMember(Name = "Active")]
                public bool Active { get; set; }
                [DataMember(Name = "ValidTo")]
                public DateTime? ValidTo { get; set; }
                [DataMember(Name = "ValidFrom")]
                public DateTime? ValidFrom { get; set; }
                [DataMember(Name = "SerialNumber")]
                public string SerialNumber { get; set; }
                [DataMember(Name = "TS")]
                public DateTime? TS { get; set; }
                /// <summary>
                /// Because it is a public field marked DataMember, this declaration text is part of
                /// the data contract as well. Each ? is bound by position, so their order must
                /// match the Add calls in AddParameters.
                /// </summary>
                [DataMember(Name = "ParametersDeclaration")]
                public string ParametersDeclaration = @"
DECLARE @User_Id varchar(50); SET @User_Id=?;
DECLARE @Name varchar(50); SET @Name = ?;
DECLARE @Post varchar(250); SET @Post = ?;
DECLARE @Phone varchar(50); SET @Phone = ?;
DECLARE @ValidFrom smalldatetime; SET @ValidFrom = ?;
DECLARE @ValidTo smalldatetime; SET @ValidTo = ?;
DECLARE @EMail varchar(50); SET @EMail = ?;
DECLARE @DisableReason varchar(MAX); SET @DisableReason = ?;
DECLARE @Active bit; SET @Active = ?;
DECLARE @TS smalldatetime; SET @TS = ?;
DECLARE @SerialNumber varchar(250); SET @SerialNumber = ?;";



                public CustomerUser(Stream stream)
                {
                        // Field order here mirrors Write exactly. UserId alone uses the plain
                        // string form, so it cannot be null on the wire.
                        BinaryReader reader = new BinaryReader(stream);
                        UserId = reader.ReadString();
                        Name = IOUtils.ReadNullableString(reader);
                        Post = IOUtils.ReadNullableString(reader);
                        PostInContractService = IOUtils.ReadNullableString(reader);
                        Phone = IOUtils.ReadNullableString(reader);
                        Email = IOUtils.ReadNullableString(reader);
                        DisableReason = IOUtils.ReadNullableString(reader);
                        Active = reader.ReadBoolean();
                        // Dates arrive as short-date text and are parsed with the current culture,
                        // so only the calendar date written by Write survives. For example, 14:30
                        // on some day comes back as midnight of that day.
                        ValidFrom = DateTime.Parse(IOUtils.ReadNullableString(reader));
                        ValidTo = DateTime.Parse(IOUtils.ReadNullableString(reader));
                        TS = DateTime.Parse(IOUtils.ReadNullableString(reader));
                        SerialNumber = IOUtils.ReadNullableString(reader);                      
                }

                public CustomerUser (DbDataReader reader)
                {
                        // Columns are read by position, so the query must select UserId, Name,
                        // Post, Phone, Email, DisableReason, Active, ValidFrom, ValidTo, TS and
                        // SerialNumber in that order. A NULL column leaves the property at its
                        // default (null, or false for Active), and PostInContractService is not
                        // read.
                        this.UserId = reader.GetString(0);
                        if (!reader.IsDBNull(1)) this.Name = reader.GetString(1);
                        if (!reader.IsDBNull(2)) this.Post = reader.GetString(2);
                        if (!reader.IsDBNull(3)) this.Phone = reader.GetString(3);
                        if (!reader.IsDBNull(4)) this.Email = reader.GetString(4);
                        if (!reader.IsDBNull(5)) this.DisableReason = reader.GetString(5);
                        if (!reader.IsDBNull(6)) this.Active = reader.GetBoolean(6);
                        if (!reader.IsDBNull(7)) this.ValidFrom = reader.GetDateTime(7);
                        if (!reader.IsDBNull(8)) this.ValidTo = reader.GetDateTime(8);
                        if (!reader.IsDBNull(9)) this.TS = reader.GetDateTime(9);
                        if (!reader.IsDBNull(10)) this.SerialNumber = reader.GetString(10);
                }

                public void Write(Stream stream)
                {
                        // The writer is not disposed, so the caller's stream stays open for
                        // further records.
                        BinaryWriter writer = new BinaryWriter(stream);
                        writer.Write(UserId);
                        IOUtils.WriteNullable(writer, Name);
                        IOUtils.WriteNullable(writer, Post);
                        IOUtils.WriteNullable(writer, PostInContractService);
                        IOUtils.WriteNullable(writer, Phone);
                        IOUtils.WriteNullable(writer, Email);
                        IOUtils.WriteNullable(writer, DisableReason);
                        writer.Write(Active);
                        // An unset date is written as the short date of DateTime's default value,
                        // not as null.
                        IOUtils.WriteNullable(writer, ValidFrom.GetValueOrDefault().ToShortDateString());
                        IOUtils.WriteNullable(writer, ValidTo.GetValueOrDefault().ToShortDateString());
                        IOUtils.WriteNullable(writer, TS.GetValueOrDefault().ToShortDateString());
                        IOUtils.WriteNullable(writer, SerialNumber);
                        
                }

                public static void AddParameters(OleDbCommand command)
                {
                        // OLE DB binds parameters by position, not by name, so this sequence must
                        // follow the ? order in ParametersDeclaration. The names only serve the
                        // lookups in FillParameters.
                        command.Parameters.Add(new OleDbParameter("@User_Id", OleDbType.VarChar, 50));
                        command.Parameters.Add(new OleDbParameter("@Name", OleDbType.VarChar, 50));
                        command.Parameters.Add(new OleDbParameter("@Post", OleDbType.VarChar, 250));
                        command.Parameters.Add(new OleDbParameter("@Phone", OleDbType.VarChar, 50));
                        command.Parameters.Add(new OleDbParameter("@ValidFrom", OleDbType.VarChar, 50));
                        command.Parameters.Add(new OleDbParameter("@ValidTo", OleDbType.VarChar, 50));
                        command.Parameters.Add(new OleDbParameter("@EMail", OleDbType.VarChar, 50));
                        // A size of -1 lines up with the varchar(MAX) declared for DisableReason.
                        command.Parameters.Add(new OleDbParameter("@DisableReason", OleDbType.VarChar, -1));
                        command.Parameters.Add(new OleDbParameter("@Active", OleDbType.Boolean));
                        command.Parameters.Add(new OleDbParameter("@TS", OleDbType.VarChar, 50));
                        command.Parameters.Add(new OleDbParameter("@SerialNumber", OleDbType.VarChar, 250));
                }

                /// <summary>
                /// Walks every public property through reflection and turns each writable string
                /// property that is still null into an empty string. For example, a null Phone
                /// becomes "", so FillParameters later sends an empty string rather than DBNull.
                /// Non-string properties, including the nullable dates, are left unchanged.
                /// </summary>
                public void PrepareStringParameters()
                {
                        foreach (PropertyInfo p in this.GetType().GetProperties())
                        {
                                // The GetSetMethod check keeps only properties with a public
                                // setter, because it returns null for a non-public one.
                                if (p.PropertyType == typeof(string) && p.CanWrite && p.GetSetMethod() != null && p.GetValue(this, null) == null)
                                        p.SetValue(this, "", null);
                        }
                }

                public void FillParameters(OleDbCommand command)
                {
                        // This runs first and changes this object's own string properties, so
                        // after saving, a field that was null reads back as empty text.
                        PrepareStringParameters();
                        // Each indexer lookup needs the parameter to exist in the command already,
                        // so AddParameters must have run on it. UserId is copied as is, with no
                        // DBNull fallback.
                        command.Parameters["@User_Id"].Value = this.UserId;
                        command.Parameters["@Name"].Value = this.Name != null ? (object)Name : DBNull.Value;
                        command.Parameters["@Post"].Value = this.Post != null ? (object)Post : DBNull.Value;
                        command.Parameters["@Phone"].Value = this.Phone != null ? (object)Phone : DBNull.Value;
                        command.Parameters["@EMail"].Value = this.Email != null ? (object)Email : DBNull.Value;
                        command.Parameters["@DisableReason"].Value = this.DisableReason != null ? (object)DisableReason : DBNull.Value;
                        command.Parameters["@Active"].Value = this.Active;
                        // The nullable dates map to DBNull when unset, so these, and not the
                        // strings blanked above, are the values that can send SQL NULL.
                        command.Parameters["@ValidFrom"].Value = this.ValidFrom.HasValue ? (object)this.ValidFrom.Value : DBNull.Value;
                        command.Parameters["@ValidTo"].Value = this.ValidTo.HasValue ? (object)this.ValidTo.Value : DBNull.Value;
                        command.Parameters["@TS"].Value = this.TS.HasValue ? (object)this.TS.Value : DBNull.Value;
                        command.Parameters["@SerialNumber"].Value = this.SerialNumber != null ? (object)SerialNumber : DBNull.Value;

                }
        }
}
