/*
 * Wraps a competition group message and exposes its Id and Name read-only.
 */
namespace Velvotra.Common
{
  public class CompetitionGroup
  {
    private Velvotra.Messages.CompetitionGroup _message;

    public CompetitionGroup(Velvotra.Messages.CompetitionGroup message)
    {
      _message = message;
    }

    public int Id { get { return _message.Id; } }
    public string Name { get { return _message.Name; } }
  }
}
