/*
 * Tracks the links between competition groups and catalog nodes, keyed by group id and node id.
 * Each link carries a UnitState that marks a pending change. AddCrossLink and RemoveCrossLink edit
 * whole subtrees in memory, and Save sends only the changed links to the server.
 */
using System.Collections.Generic;
using System.Linq;

namespace Velvotra.Common
{
  public class CompGroupToCatalog
  {
    private Dictionary<Pair<int, int>, Velvotra.Messages.CrossCompGroupCatalog> _messages
      = new Dictionary<Pair<int, int>, Velvotra.Messages.CrossCompGroupCatalog>();

    public CompGroupToCatalog(Velvotra.Messages.CrossCompGroupCatalog[] messages)
    {
      // Dictionary.Add throws if two messages share the same group and node id pair.
      foreach (var message in messages)
        _messages.Add(new Pair<int, int>(message.CompGroupId, message.CatalogNodeId), message);
    }

    public void AddCrossLink(CompetitionGroup group, CatalogNode node)
    {
      foreach (var n in node.Flatten())
        AddLink(group.Id, n.Id);
    }

    public void RemoveCrossLink(CompetitionGroup group, CatalogNode node)
    {
      foreach (var child in node.Flatten())
        RemoveLink(group.Id, child.Id);
      // Ancestors are unlinked too, so removing a node also drops the link of every node above it.
      foreach (var ancestor in node.GetAncestors())
        RemoveLink(group.Id, ancestor.Id);
    }

    private void AddLink(int groupId, int nodeId)
    {
      var pair = new Pair<int, int>(groupId, nodeId);
      if (_messages.ContainsKey(pair))
      {
        var message = _messages[pair];
        // A Deleted link is revived instead of being added again. A link in any other state is
        // left as it is.
        if (message.State == UnitState.Deleted)
          message.State = UnitState.NoAction;
      }
      else
        _messages.Add(pair, new Velvotra.Messages.CrossCompGroupCatalog(groupId, nodeId));
    }

    private void RemoveLink(int groupId, int nodeId)
    {
      var pair = new Pair<int, int>(groupId, nodeId);
      if (_messages.ContainsKey(pair))
      {
        var message = _messages[pair];
        // An Added link is removed from the dictionary outright. Any other link is marked Deleted
        // so that Save sends it.
        if (message.State == UnitState.Added)
          _messages.Remove(pair);
        else
          message.State = UnitState.Deleted;
      }
    }

    public bool HasCrossLink(CompetitionGroup group, CatalogNode node)
    {
      return HasCrossLink(group.Id, node.Id);
    }

    private bool HasCrossLink(int groupId, int nodeId)
    {
      var pair = new Pair<int, int>(groupId, nodeId);
      return _messages.ContainsKey(pair) && _messages[pair].State != UnitState.Deleted;
    }

    public void Save()
    {
      var modifiedMessages = _messages.Values.Where(m => m.State != UnitState.NoAction);
      var success = ServerProxyCommon.Instance.SaveCompetitionGroupCatalog(modifiedMessages.ToArray());
      // success is a nullable bool. States are reset only when it is true; otherwise the changes
      // stay pending for the next Save.
      if (success.HasValue && success.Value)
        foreach (var m in modifiedMessages)
          m.State = UnitState.NoAction;
    }
  }
}
