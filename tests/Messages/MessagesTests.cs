/*
 * Round-trip and behaviour tests for the message layer. Requests, replies, DataSets and entity
 * graphs go through Serializer, and each copy is checked field by field. PermissionSet,
 * PrimaryKeyCollection, provision changes and Contract streams are checked directly. Each test
 * builds its own objects, and Permissions returns a fresh two-pair set whenever it is called.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using Velvotra.DataSets;
using Velvotra.Messages;
using Velvotra.Messages.Entities;
using Velvotra.Messages.Entities.CompetitionDocuments;
using Velvotra.Messages.Entities.Provision;
using Velvotra.Messages.Tools;
using Velvotra.Security;
using Velvotra.Serialization;
using Xunit;
using Customer = Velvotra.Messages.OpenAuction.Customer;

namespace Velvotra.Tests.Messages
{
    public class MessagesTests
    {
        [Fact]
        public void ServerRequest_with_entities_survives_Serializer_round_trip()
        {
            var customer = new Customer(7) { Name = "ГБУ", FullName = "Бюджетное учреждение", Property = "ГБУ" };
            // The argument array mixes an entity, a typed array, a boxed int, a string, a null and
            // a generic list. Each slot is checked separately below, so the serializer must keep
            // element types and the null in place.
            var request = new ServerRequest("operator", null, "SaveCustomers", new object[]
            {
                customer, new[] { new DocumentType(5, true, "Договор") }, 42, "text", null,
                new List<MyItems> { new MyItems(1, "Да") { BoolValue = true } }
            });

            var copy = (ServerRequest)Serializer.Deserialize(Serializer.Serialize(request));

            Assert.Equal("operator", copy.UserId);
            // A null PasswordHash must come back as null, not as an empty string.
            Assert.Null(copy.PasswordHash);
            Assert.Equal("SaveCustomers", copy.Method);
            Assert.Equal(6, copy.Arguments.Length);
            var c = (Customer)copy.Arguments[0];
            Assert.Equal(new object[] { 7, "ГБУ", "Бюджетное учреждение", "ГБУ" }, new object[] { c.Id, c.Name, c.FullName, c.Property });
            var types = (DocumentType[])copy.Arguments[1];
            Assert.Equal(new object[] { 5, "Договор", true }, new object[] { types[0].Id, types[0].Name, types[0].Actual });
            Assert.Equal(42, copy.Arguments[2]);
            Assert.Equal("text", copy.Arguments[3]);
            Assert.Null(copy.Arguments[4]);
            var item = ((List<MyItems>)copy.Arguments[5])[0];
            Assert.Equal(new object[] { 1, "Да", true }, new object[] { item.Id, item.Value, item.BoolValue });
        }

        [Fact]
        public void ServerReply_with_DataSet_and_permissions_survives_round_trip()
        {
            var table = new DataTable("Parameters");
            table.Columns.Add("Name", typeof(string));
            table.Rows.Add("Region");
            var data = new DataSet("UserInfo");
            data.Tables.Add(table);
            // The kind is set to UTC explicitly, so equality after the trip also covers the kind
            // as well as the ticks.
            var time = new DateTime(2026, 3, 1, 10, 0, 0, DateTimeKind.Utc);
            var reply = new ServerReply(new object[] { data, Permissions() }, time);

            var copy = (ServerReply)Serializer.Deserialize(Serializer.Serialize(reply));

            // The constructor that takes only a value and a time is expected to produce an OK
            // header.
            Assert.Equal(ReplyHeader.OK, copy.Header);
            Assert.Equal(time, copy.ServerUtcTime);
            var value = (object[])copy.Value;
            Assert.Equal("Region", ((DataSet)value[0]).Tables["Parameters"].Rows[0]["Name"]);
            Assert.True(((PermissionSet)value[1])["Order", "ChangeOwner"]);
        }

        [Fact]
        public void DataSet_with_rows_merged_from_a_typed_table_survives_round_trip()
        {
            var data = new DataSet();
            // Rows.Add returns the new row of the typed Properties table. Merging that one row
            // creates a matching table in the untyped DataSet, and the clone must still find the
            // value by table and column name.
            data.Merge(new[] { new CatalogDS().Properties.Rows.Add(7, "Цвет", "S") });

            var copy = Serializer.Clone(data);

            Assert.Equal("Цвет", copy.Tables["Properties"].Rows[0]["Prop_Name"]);
        }

        [Fact]
        public void Error_reply_keeps_header_and_message()
        {
            // The constructor with a header and a message builds an error reply that carries no
            // value.
            var reply = new ServerReply(ReplyHeader.SecurityError, "Нет доступа", DateTime.UtcNow);

            var copy = (ServerReply)Serializer.Deserialize(Serializer.Serialize(reply));

            Assert.Equal(ReplyHeader.SecurityError, copy.Header);
            Assert.Equal("Нет доступа", copy.ErrorMessage);
            Assert.Null(copy.Value);
        }

        [Fact]
        public void PermissionSet_grants_only_listed_pairs_ignoring_case()
        {
            PermissionSet permissions = Permissions();

            // Lower-case names still match the granted Order/ChangeOwner pair.
            Assert.True(permissions["order", "changeowner"]);
            // Only exact pairs count: the same entity with another operation, the same operation
            // on another entity, and a null operation all return false.
            Assert.False(permissions["Order", "ChangeReestrNumber"]);
            Assert.False(permissions["Customer", "ChangeOwner"]);
            Assert.False(permissions["Order", null]);
        }

        [Fact]
        public void PrimaryKeyCollection_finds_by_key_and_rejects_duplicates()
        {
            var customers = new PrimaryKeyCollection<Customer> { new Customer(5), new Customer(2) };

            Assert.True(customers.Contains(2));
            // CopyToArray keeps insertion order, so element 0 is customer 5, and the indexer
            // returns that same instance.
            Assert.Same(customers.CopyToArray()[0], customers[5]);
            // A missing key gives null instead of throwing.
            Assert.Null(customers[9]);
            Assert.Throws<ArgumentException>(() => customers.Add(new Customer(2)));
            // Sort takes a comparison and returns a separate collection; subtracting Ids gives
            // ascending order, 2 then 5.
            var sorted = customers.Sort((x, y) => x.Id - y.Id);
            Assert.Equal(new[] { 2, 5 }, new[] { sorted.CopyToArray()[0].Id, sorted.CopyToArray()[1].Id });
            // Filter keeps lookup by key and returns the same instances as the source.
            Assert.Same(customers[2], sorted.Filter(x => x.Id < 3)[2]);
        }

        [Fact]
        public void A_deleted_guarantee_is_gone_once_the_provision_changes_are_applied()
        {
            var provision = new CustomerProvisionDataClass { OrderGuarantee = new ProvisionGuaranteeDataClass { Summ = 500m } };
            // Delete only marks the guarantee and ApplyChanges drops it. After that, the summ text
            // falls back to the fixed string asserted.
            provision.OrderGuarantee.Delete();

            provision.ApplyChanges();

            Assert.False(provision.HasOrderGuarantee);
            Assert.Equal("Добавить", provision.GetOrderGuranteeSumm);
        }

        [Fact]
        public void A_primary_contract_keeps_its_type_after_a_round_trip()
        {
            var stream = new MemoryStream();
            new Contract().Write(stream);
            stream.Position = 0;

            var copy = new Contract(stream);

            // Type 0 is expected to map to the text asserted on the next line.
            Assert.Equal(0, copy.ContractsType);
            Assert.Equal("первичный", copy.ContractsTypeText);
        }

        private static PermissionSet Permissions()
        {
            return new PermissionSet(new[]
            {
                new KeyValuePair<string, string>("Order", "ChangeOwner"),
                new KeyValuePair<string, string>("Planning", "UsePlan")
            });
        }
    }
}
