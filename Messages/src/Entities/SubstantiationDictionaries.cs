/*
 * Holds five lookup collections used by substantiations and moves them between a stream, this
 * object and another dictionary set. The stream constructor reads the collections in the same
 * fixed order that Write emits them. Method types are kept in memory as an enum-keyed dictionary,
 * but they travel through the stream as a list of Id/Name items. Merge adds entries from another
 * set only where their Id or key is not already present.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Velvotra.Messages.Entities
{
    public class SubstantiationDictionaries : BaseDirectories, ISubstantiationDictionary
    {
        public List<SubstantiationFoundation> SubstantiationFoundations { get; set; }
        public Dictionary<SubstantiationMethodType, string> SubstantiationMethodTypes { get; set; }
        public List<SubstantiationMethodSubType> SubstantiationMethodSubTypes { get; set; }
        public List<SubstantiationSourceUserType> SubstantiationSourceUserTypes { get; set; }
        public List<SubstantiationDiffMethodBaseVariant> DiffMethodBaseVariants { get; set; }

        public SubstantiationDictionaries()
        {
            SubstantiationFoundations = new List<SubstantiationFoundation>();
            SubstantiationMethodTypes = new Dictionary<SubstantiationMethodType, string>();
            SubstantiationMethodSubTypes = new List<SubstantiationMethodSubType>();
            SubstantiationSourceUserTypes = new List<SubstantiationSourceUserType>();
            DiffMethodBaseVariants = new List<SubstantiationDiffMethodBaseVariant>();
        }

        /// <summary>
        /// Reads the collections in exactly the order Write produces; reordering either side would
        /// misread every collection after the first change.
        /// </summary>
        public SubstantiationDictionaries(Stream stream)
        {
            // Keeps any reader already assigned and otherwise wraps the given stream.
            _reader = _reader ?? new BinaryReader(stream);

            SubstantiationFoundations = GetCollectionFromStream<SubstantiationFoundation>(stream);
            // Method types arrive as Id/Name items, and each Id is cast back to the enum to become
            // a dictionary key.
            var substNmkDic = GetCollectionFromStream<MyItems>(stream);
            SubstantiationMethodTypes = SubstantiationMethodTypes ??
                                        new Dictionary<SubstantiationMethodType, string>();
            foreach (var methodTypeItem in substNmkDic)
            {
                // Dictionary.Add throws if the stream holds two items with the same Id.
                SubstantiationMethodTypes.Add((SubstantiationMethodType)methodTypeItem.Id, methodTypeItem.Name);
            }

            SubstantiationMethodSubTypes = GetCollectionFromStream<SubstantiationMethodSubType>(stream);
            SubstantiationSourceUserTypes = GetCollectionFromStream<SubstantiationSourceUserType>(stream);
            DiffMethodBaseVariants = GetCollectionFromStream<SubstantiationDiffMethodBaseVariant>(stream);
        }

        public override void Write(Stream stream)
        {
            // A new writer wraps the given stream on every call.
            _writer = new BinaryWriter(stream);

            // Converts each method-type key to int on write, so the constructor can cast it back
            // to the enum on read.
            SetCollectionToStream(SubstantiationFoundations, stream);
            //Запись элементов Dictionary
            SetCollectionToStream(SubstantiationMethodTypes
                                      .Select(k => new MyItems
                                      {
                                          Id = (int)k.Key,
                                          Name = k.Value
                                      }).ToList(), stream);
            SetCollectionToStream(SubstantiationMethodSubTypes, stream);
            SetCollectionToStream(SubstantiationSourceUserTypes, stream);

            SetCollectionToStream(DiffMethodBaseVariants, stream);
        }

        /// <summary>
        /// The existing entries always win, and only unseen ids are appended. For example, if local
        /// ids are {1,2} and the incoming ids are {2,3}, only 3 is added and the local item with id
        /// 2 is left unchanged.
        /// </summary>
        public void Merge(ISubstantiationDictionary date)
        {
            // A null or empty incoming collection is skipped through the ?. and ?? false guard,
            // and the matching local list is left untouched.
            if (date.SubstantiationFoundations?.Any() ?? false)
            {
                var foundations = date.SubstantiationFoundations
                    .Where(p => SubstantiationFoundations.All(o => p.Id != o.Id));
                SubstantiationFoundations.AddRange(foundations);
            }
            if (date.SubstantiationMethodTypes?.Any() ?? false)
            {
                foreach (var method in date.SubstantiationMethodTypes
                    .Where(p => SubstantiationMethodTypes.All(o => p.Key != o.Key)))
                {
                    // Add cannot hit an existing key here, because the Where clause filters out
                    // keys that are already present.
                    SubstantiationMethodTypes.Add(method.Key, method.Value);
                }
            }
            if (date.SubstantiationMethodSubTypes?.Any() ?? false)
            {
                var methodSTypes = date.SubstantiationMethodSubTypes
                    .Where(p => SubstantiationMethodSubTypes.All(o => p.Id != o.Id));
                SubstantiationMethodSubTypes.AddRange(methodSTypes);
            }
            if (date.SubstantiationSourceUserTypes?.Any() ?? false)
            {
                var substUserSource = date.SubstantiationSourceUserTypes
                    .Where(p => SubstantiationSourceUserTypes.All(o => p.Id != o.Id));
                SubstantiationSourceUserTypes.AddRange(substUserSource);
            }
            if (date.DiffMethodBaseVariants?.Any() ?? false)
            {
                var diffBaseMethods = date.DiffMethodBaseVariants
                    .Where(p => DiffMethodBaseVariants.All(o => p.Id != o.Id));
                DiffMethodBaseVariants.AddRange(diffBaseMethods);
            }
        }
    }
}
