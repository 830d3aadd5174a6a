using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Velvotra.Common.WPF.Competition
{
    /// <summary>
    /// Позиции лотов торгов и преференции торгов рядом (просмотр): позиции из карточек лотов (GetLotCard),
    /// преференции - GetUniform_Preference по торгам с наименованиями из справочника.
    /// </summary>
    public class Wnd_AssociationPosWithPreferences : Window
    {
        public Wnd_AssociationPosWithPreferences(int competitionId)
        {
            Title = "Позиции и преференции торгов";
            Width = 900;
            Height = 600;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;

            var positions = new DataTable("Lot_Pos");
            foreach (var lot in ServerProxyCommon.Instance.GetLotsData(competitionId).Lots)
            {
                var card = ServerProxyCommon.Instance.GetLotCard(lot.Id);
                if (card != null && card.Tables.Contains("Lot_Pos"))
                    positions.Merge(card.Tables["Lot_Pos"]);
            }

            var preferences = ServerProxyCommon.Instance.GetUniform_Preference(Velvotra.Messages.Entities.Uniform_Preference.TypeEnum.Competition, competitionId)
                .Select(p => new
                {
                    Преференция = Catalogs.Preferences?.FirstOrDefault(x => x.Id == p.Preference_Id)?.Name,
                    Комментарий = p.Comment
                })
                .ToList();

            var grid = new Grid();
            grid.RowDefinitions.Add(new RowDefinition());
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(200) });
            var dgPositions = new DataGrid { IsReadOnly = true, ItemsSource = positions.DefaultView };
            var dgPreferences = new DataGrid { IsReadOnly = true, ItemsSource = preferences };
            Grid.SetRow(dgPreferences, 1);
            grid.Children.Add(dgPositions);
            grid.Children.Add(dgPreferences);
            Content = grid;
        }
    }
}
