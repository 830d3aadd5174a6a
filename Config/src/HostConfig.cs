/*
 * Keeps a collection of server groups and one selected group, on top of XConfig created with the
 * name "hosts". AfterRead fills the collection from each "group" child element through
 * ServerGroup.Parse, and BeforeWrite adds each group's XML element to Elements. The selected group
 * can be set directly or looked up by name.
 */
using Velvotra.XmlConfig;
using VelvotraCommon;

namespace Velvotra.Config
{
    public class HostConfig : XConfig
    {
        ServerGroupCollection _serverGroups;
        ServerGroup _selectedGroup;

        public HostConfig() : base("hosts")
        {
            _serverGroups = new ServerGroupCollection();
        }

        public ServerGroupCollection ServerGroups
        {
            get { return _serverGroups; }
        }

        public ServerGroup SelectedServerGroup
        {
            get { return _selectedGroup; }
            set { _selectedGroup = value; }
        }

        public void SetActiveServerGroup(string name)
        {
            // Uses the collection's string indexer to find the group by name, and replaces any
            // earlier selection with the result.
            _selectedGroup = _serverGroups[name];
        }

        protected override void BeforeWrite()
        {
            foreach (ServerGroup group in _serverGroups)
            {
                Elements.Add(group.ToXElement());
            }
        }

        protected override void AfterRead()
        {
            foreach (XElement el in Elements.GetChildren("group"))
            {
                ServerGroup group = ServerGroup.Parse(el);
                if (group != null)
                {
                    _serverGroups.Add(group);
                }
            }
        }
    }
}
