// Stand-in for the maker's Lornevia.CommonAndInterfaces object information contract (the real library is not available).
namespace Lornevia.CommonAndInterfaces.Interop.Object
{
    public interface IObjectInfo
    {
        string CLSID { get; }

        string Description { get; set; }

        void EnumSubObjects(out object ppIUnkEnum);

        int SubObjectsCount { get; }

        int ID { get; set; }

        object MetaObject { get; }

        string Name { get; set; }

        object Owner { get; }
    }
}
