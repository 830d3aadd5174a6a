/*
 * Wraps a User message so it can appear in a searcher. Tag returns the entity itself, Name returns
 * the user name and Desc returns the user id. Name and Desc are null while there is no Source.
 */
using Velvotra.Common.WPF.Tools.DataSource;
using Velvotra.Messages.Entities;
using Velvotra.Common.WPF.Tools.Searcher.ViewModel;

namespace Velvotra.Common.WPF.CustomerAgreements.Performers.DataModel
{
    public class UserEntity : CrossEntity<User>, ISearcherContainer
    {
        public UserEntity(IEntityCustom parent = null) : base(parent)
        {
        }

        public UserEntity(User source) : base(null) => Import(source, EntityState.Unmodified);

        public object Tag => this;
        public string Name => Source?.UserName;
        public string Desc => Source?.UserId;
    }
}
