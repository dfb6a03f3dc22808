using System;

namespace WorldBuilder.AssetManagment
{
    public interface IAssetDatabase
    {
        Asset Search(Guid id);
    }
}
