/*
 * Builds a tree of catalog nodes from a flat array of messages linked by ParentId. GroupMessages
 * buckets the messages by parent id, FindChildren turns the buckets into nodes starting from
 * parent id 0, and each constructor links its children back to it. Flatten, GetAncestors and
 * FindAllNodes then walk the tree from any node.
 */
using System.Collections.Generic;
using System.Linq;

namespace Velvotra.Common
{
  public class CatalogNode
  {
    private Velvotra.Messages.CatalogNode _message;
    private CatalogNode _parent;
    private CatalogNode[] _children;

    public CatalogNode(Velvotra.Messages.CatalogNode message, CatalogNode[] children)
    {
      _message = message;
      _children = children;
      // Children are built before their parent, so the back-link can only be set here, once the
      // parent exists.
      foreach (var child in _children)
        child._parent = this;
    }

    public int Id { get { return _message.Id; } }
    public string Name { get { return _message.Name; } }
    public string Code { get { return _message.Code; } }
    public CatalogNode Parent { get { return _parent; } }
    public CatalogNode[] Children { get { return _children; } }

    /// <summary>
    /// Pre-order walk: this node first, then each child's subtree in array order. For root 1 with
    /// children 2 and 3 the result is 1, 2, 3.
    /// </summary>
    public IEnumerable<CatalogNode> Flatten()
    {
      var result = new List<CatalogNode>();
      result.Add(this);
      foreach (var child in Children)
        result.AddRange(child.Flatten());
      return result;
    }

    public IEnumerable<CatalogNode> GetAncestors()
    {
      var result = new List<CatalogNode>();
      // Follows Parent links upward, so the nearest parent comes first and the root last; a root
      // gets an empty list.
      for (var parent = _parent; parent != null; parent = parent.Parent)
        result.Add(parent);
      return result;
    }

    public IEnumerable<CatalogNode> FindAllNodes(System.Predicate<CatalogNode> predicate)
    {
      return Flatten().Where(n => predicate(n));
    }

    public static CatalogNode[] ConstructCatalogHierarchy(Velvotra.Messages.CatalogNode[] allMessages)
    {
      return FindChildren(GroupMessages(allMessages), 0);
    }

    public static CatalogNode[] FindChildren(Dictionary<int, List<Velvotra.Messages.CatalogNode>> messageGroups, int parentId)
    {
      // A parent id with no bucket marks a leaf. Only messages whose parent chain reaches 0 end up
      // in the tree. Example: Id 1 under 0, and Ids 2 and 3 under 1, give one root 1 with children
      // 2 and 3.
      if (!messageGroups.ContainsKey(parentId))
        return new CatalogNode[0];

      return messageGroups[parentId]
        .Select(m => new CatalogNode(m, FindChildren(messageGroups, m.Id)))
        .ToArray();
    }

    public static Dictionary<int, List<Velvotra.Messages.CatalogNode>> GroupMessages(Velvotra.Messages.CatalogNode[] allMessages)
    {
      var groups = new Dictionary<int, List<Velvotra.Messages.CatalogNode>>(); // group by parent id
      foreach (var message in allMessages)
      {
        if (!groups.ContainsKey(message.ParentId))
          groups.Add(message.ParentId, new List<Velvotra.Messages.CatalogNode>());
        groups[message.ParentId].Add(message);
      }
      return groups;
    }
  }

  public static class CatalogNodeExtensions
  {
    public static IEnumerable<CatalogNode> FindAllNodes(this IEnumerable<CatalogNode> nodes, System.Predicate<CatalogNode> predicate)
    {
      // Concatenates each node's matches in turn, so several roots can be searched as one forest.
      return nodes.SelectMany(n => n.FindAllNodes(predicate));
    }
  }
}
