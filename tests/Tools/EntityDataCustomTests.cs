/*
 * Checks the change tracking of a performer entity. Editing a field marks both the entity and its
 * backing DataRow modified, and Cancel restores the old value. Deleting children drops unsaved
 * ones and marks saved ones deleted. A save request sends an empty user name when none was set,
 * with ServerProxyCommon.Instance routed to an in-process server that captures the first performer
 * sent.
 */
using System.Data;
using System.Linq;
using Velvotra.Common;
using Velvotra.Common.WPF.CustomerAgreements.Performers.DataModel;
using Velvotra.Common.WPF.Tools.DataSource;
using Velvotra.Messages.Entities.CustomerAgreements;
using Velvotra.Tests.Server;
using Xunit;

namespace Velvotra.Tests.Tools
{
    public class EntityDataCustomTests
    {
        [Fact]
        public void EditMarksModifiedAndCancelRestores()
        {
            var performer = new PerformerEntity(null);
            // Importing with Unmodified gives a clean starting state, so the edit below is the
            // only change.
            performer.Import(new CustomerAgreementPerformers { User_Id = "u1", User_Name = "Иванов" }, EntityState.Unmodified);

            performer.User_Name = "Петров";

            Assert.Equal(EntityState.Modified, performer.State);
            Assert.Equal(DataRowState.Modified, performer.Source.RowState);
            Assert.True(performer.HasChanges(EntityDataCustomHelper.ForSave));

            performer.Cancel();

            Assert.Equal("Иванов", performer.User_Name);
            Assert.Equal(EntityState.Unmodified, performer.State);
            Assert.False(performer.HasChanges(EntityDataCustomHelper.ForSave));
        }

        [Fact]
        public void DeletingUnsavedChildRemovesIt()
        {
            var root = new PerformerEntity(null);
            // One child is imported as Unmodified and the other is appended with the default
            // state, which the next assertion shows as an Added row.
            var saved = root.AppendNew(new CustomerAgreementPerformers { User_Id = "a" }, EntityState.Unmodified);
            var added = root.AppendNew(new CustomerAgreementPerformers { User_Id = "b" });

            Assert.Equal(DataRowState.Added, added.Source.RowState);

            // The predicate selects every child but the root; afterwards the Added child is gone
            // from the tree, and the saved one stays there with both its state and its row marked
            // Deleted.
            root.Deleted(x => x != root);

            Assert.Equal(new[] { saved }, root.ToArray());
            Assert.Equal(EntityState.Deleted, saved.State);
            Assert.Equal(DataRowState.Deleted, saved.Source.RowState);
        }

        [Fact]
        public void PerformerWithoutUserNameGoesOutWithTheSave()
        {
            CustomerAgreementPerformers sent = null;
            using (new AnsweringServer(r =>
            {
                // The handler keeps the first performer of the first argument and returns null as
                // the reply.
                sent = ((CustomerAgreementPerformers[])r.Arguments[0])[0];
                return null;
            }))
            {
                ServerProxyCommon.Instance.CustomerAgreementPerformersSave(new[] { new CustomerAgreementPerformers { CustomerAgreement_Id = 3, User_Id = "b" } });
            }

            // User_Name was left null on the object that was sent, yet it arrives as an empty
            // string.
            Assert.Equal(new object[] { 3, "b", "" }, new object[] { sent.CustomerAgreement_Id, sent.User_Id, sent.User_Name });
        }
    }
}
