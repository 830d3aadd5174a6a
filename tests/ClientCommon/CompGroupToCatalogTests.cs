/*
 * Checks that links between a competition group and catalog nodes are kept consistent with the
 * tree. Removing a node's link also removes its ancestors' links, and adding a link to a node adds
 * links to all its descendants.
 */
using Velvotra.Common;
using Xunit;
using Msg = Velvotra.Messages;

namespace Velvotra.Tests.ClientCommon
{
    public class CompGroupToCatalogTests
    {
        /// <summary>
        /// Group id 5 matches the group id in every CrossCompGroupCatalog used below.
        /// </summary>
        private static readonly CompetitionGroup Group = new CompetitionGroup(new Msg.CompetitionGroup(5, "group"));

        private static CatalogNode Tree(out CatalogNode child)
        {
            // Node 2 is built as the only child of node 1, giving a two-level tree.
            child = new CatalogNode(new Msg.CatalogNode(2, 1, "child", "01.1"), new CatalogNode[0]);
            return new CatalogNode(new Msg.CatalogNode(1, 0, "root", "01"), new[] { child });
        }

        [Fact]
        public void UnlinkingANodeAlsoUnlinksItsAncestors()
        {
            CatalogNode child;
            CatalogNode root = Tree(out child);
            // The links start with group 5 tied to both node 1 and node 2.
            var links = new CompGroupToCatalog(new[] { new Msg.CrossCompGroupCatalog(5, 1), new Msg.CrossCompGroupCatalog(5, 2) });

            links.RemoveCrossLink(Group, child);

            Assert.False(links.HasCrossLink(Group, child));
            Assert.False(links.HasCrossLink(Group, root));
        }

        [Fact]
        public void LinkingANodeLinksItsWholeSubtree()
        {
            CatalogNode child;
            CatalogNode root = Tree(out child);
            // The links start empty, so any link to the child can only come from linking the root.
            var links = new CompGroupToCatalog(new Msg.CrossCompGroupCatalog[0]);

            links.AddCrossLink(Group, root);

            Assert.True(links.HasCrossLink(Group, child));
        }
    }
}
