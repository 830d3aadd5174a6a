/*
 * Tests PriseSubstantiationExternalMethods and PriceSubstantiation file sending. Holder is a
 * minimal ISubstantiationHolder whose only state is its PriceSubstantiation and which reports no
 * drug purchase. The first class checks which method types GetAllowableSubstantiationMethodType
 * offers, and what SendSubstantiationFiles does with a source whose file cannot be read. The
 * second class, in the Parameters collection, sends a 2000-byte file with part length 1000 through
 * InvokeFileSending.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Velvotra.Common;
using Velvotra.Common.WPF;
using Velvotra.Common.WPF.PriceSubstantiations;
using Velvotra.Messages;
using Velvotra.Messages.Entities;
using Velvotra.Tests.Server;
using Xunit;

namespace Velvotra.Tests.PriceSubstantiations
{
    public class PriseSubstantiationExternalMethodsTests
    {
        /// <summary>
        /// Every member returns a fixed value: no ids, all flags false, no positions, and
        /// ApplySubstantiation does nothing.
        /// </summary>
        private class Holder : ISubstantiationHolder
        {
            public PriceSubstantiation Substantiation { get; } = new PriceSubstantiation();
            public int? RecipientId => null;
            public int? DeliveryWorkId => null;
            public bool DrugPurchase => false;
            public bool MedicalProduct => false;
            public bool HasNumericAmount => false;
            public bool RepeatTrade => false;
            public List<ISubstantiationPosition> GetSubstantiationPositions() => new List<ISubstantiationPosition>();
            public void ApplySubstantiation(bool applySubstantiationPrice) { }
            public string GetPathTypeName() => "";
            public IEnumerable<Position> GetPositions() => new Position[0];
        }

        [Fact]
        public void Only_types_without_a_live_method_are_offered_and_drug_purchase_only_to_drug_holders()
        {
            var holder = new Holder();
            // A live tariff method, so Tariff must not be offered.
            var tariff = holder.Substantiation.AddMethod(1, SubstantiationMethodType.Tariff, "Тариф");
            var info = new SubstantiationDictionaries();
            info.SubstantiationMethodTypes.Add(SubstantiationMethodType.Tariff, "Тариф");
            info.SubstantiationMethodTypes.Add(SubstantiationMethodType.Different, "Иной");
            // Three types are in the dictionary: Tariff is taken, and DrugPurchase is dropped
            // because the holder's DrugPurchase is false, which leaves only Different.
            info.SubstantiationMethodTypes.Add(SubstantiationMethodType.DrugPurchase, "Лекарственные препараты");

            Assert.Equal(new[] { SubstantiationMethodType.Different },
                PriseSubstantiationExternalMethods.GetAllowableSubstantiationMethodType(holder, info).Keys.ToArray());

            // Once the tariff method is deleted, Tariff is offered again.
            holder.Substantiation.DeleteMethod(SubstantiationMethodType.Tariff);
            Assert.Contains(SubstantiationMethodType.Tariff,
                PriseSubstantiationExternalMethods.GetAllowableSubstantiationMethodType(holder, info).Keys);
        }

        [Fact]
        public void A_source_file_that_cannot_be_sent_loses_its_address_and_reports_failure()
        {
            var substantiation = new PriceSubstantiation();
            var method = substantiation.AddMethod(1, SubstantiationMethodType.Tariff, "Тариф");
            var source = substantiation.AddSource(method);
            // A path under a directory that does not exist, so the file cannot be sent.
            source.SourceAddress = "/nonexistent-dir/price.pdf";

            // True reports failure; the source is then expected to have its address cleared and no
            // TempFileGuid.
            Assert.True(substantiation.SendSubstantiationFiles(new ConcurrentQueue<IHasFile>()));
            Assert.Equal(string.Empty, source.SourceAddress);
            Assert.Null(source.TempFileGuid);
            // With the address cleared, a second send is expected to report no failure.
            Assert.False(substantiation.SendSubstantiationFiles(new ConcurrentQueue<IHasFile>()));
        }
    }

    /// <summary>
    /// Replaces the global Parameters.Instance, so it shares the collection that keeps such tests
    /// from running in parallel.
    /// </summary>
    [Collection("Parameters")]
    public class PriseSubstantiationFileSendingTests : IDisposable
    {
        private readonly Parameters _saved = Parameters.IsInitialized ? Parameters.Instance : null;
        private readonly string _file = Path.Combine(Path.GetTempPath(), "price-" + Guid.NewGuid() + ".pdf");

        public PriseSubstantiationFileSendingTests()
        {
            var parameters = new Parameters();
            parameters.AddParameter("FilePartLength", "1000");
            parameters.AddParameter("FilePartSendingAttempts", "1");
            Parameters.Instance = parameters;
        }

        public void Dispose()
        {
            Parameters.Instance = _saved;
            File.Delete(_file);
        }

        [Fact]
        public void A_file_of_exactly_two_parts_is_announced_and_sent_as_two_parts()
        {
            // 2000 bytes with FilePartLength 1000 give exactly two parts.
            File.WriteAllBytes(_file, new byte[2000]);
            var tempGuid = Guid.NewGuid();
            var requests = new List<ServerRequest>();

            // The first-part request is answered with tempGuid and every other request with true;
            // InvokeFileSending is expected to return tempGuid.
            using (new AnsweringServer(r => { requests.Add(r); return r.Method == "SendDocumentFirstPart" ? (object)tempGuid : true; }))
                Assert.Equal(tempGuid, PriseSubstantiationExternalMethods.InvokeFileSending(_file, "PriceSubstantiation"));

            Assert.Equal(new[] { "SendDocumentFirstPart", "SendDocumentPart" }, requests.Select(r => r.Method));
            // The first request's fourth argument is expected to carry the part count, 2.
            Assert.Equal(2, requests[0].Arguments[3]);
        }
    }
}
