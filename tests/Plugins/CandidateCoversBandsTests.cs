using System;
using System.IO;
using System.Linq;
using System.Reflection;
using CompetiotionOrdersLibrary.Tools;
using Xunit;

namespace Velvotra.Tests.Plugins
{
    /// <summary>
    /// Полосы окна заявок, которые строит RunClientExtension расширения 005: заголовок полосы - кнопка, обработчик
    /// btnEvalutionCriteria_OnClick берёт VotingSessionData из её Tag. ExtensionManager под Mono не создаётся
    /// (поля - окна WPF), поэтому правило полос проверяется через его вложенный класс PartsSessionData.
    /// </summary>
    public class CandidateCoversBandsTests
    {
        private static readonly string ExtensionsPath = new[]
        {
            Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "ClientOperator", "bin", "Debug", "Extensions"),
            Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "ClientOperator", "Debug", "Extensions")
        }.First(Directory.Exists);

        [Fact]
        public void ClosedCompetitionBandsOpenEachPartsSessionWithTheVotingTypeItsHandlerBranchesOn()
        {
            var partsSessionData = Assembly.LoadFrom(Path.Combine(ExtensionsPath, "CompetitionLimitedParticipationWelteTroExtension.dll"))
                .GetType("CompetitionLimitedParticipationWelteTroExtension.ExtensionManager+PartsSessionData")
                .GetMethod("Create", BindingFlags.Static | BindingFlags.NonPublic);

            // закрытый конкурс (318): SessionTypeFirstPart 34, SessionTypeSecondPart 33, SessionTypeThirdPart 35
            var bands = (VotingSessionData[])partsSessionData.Invoke(null, new object[] { 34, 33, 35 });

            // полосы: вскрытие конвертов, предквалификационный отбор, рассмотрение и оценка;
            // обработчик: тип голосования 1 - первая часть, 5 - вторая, прочие - третья
            Assert.Equal(new[] { "34:1", "33:5", "35:3" }, bands.Select(band => band.SessionID + ":" + band.VotingTypeId));
        }
    }
}
