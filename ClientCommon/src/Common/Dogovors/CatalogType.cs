// Written from its callers: the classifier of a contract position,
// stored as DogovorPos.CatalogType (0 — ОКДП/КПГЗ code and name, 1 — ОКПД2; new positions get 1).
namespace Velvotra.Common.Dogovors
{
    public enum CatalogType
    {
        OkdpAndKpgz = 0,
        Okpd2 = 1
    }
}
