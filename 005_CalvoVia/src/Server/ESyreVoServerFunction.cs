/*
 * Names server operations, numbered implicitly from None at zero through End at eighteen.
 */
namespace CalvoVia.Server
{
    public enum ESyreVoServerFunction
    {
        None,
        Login,
        ReadLanravanData,
        ReadLanravanText,
        ReadDataLanravanBulk,
        ReadTextLanravanBulk,
        CheckCache,
        GetAllActIds,
        GetSerializableMems,
        GetSerializableMemsArray,
        SetBasisElementsOnServer,
        SyreVoPlannerFunc,
        GetDimInfos,
        GetDataVersion,
        GetCubeSpec,
        GetDimSpec,
        ClientCube,
        GetText,
        /// <summary>
        /// Inserting a member above this line shifts every later value, including End's.
        /// </summary>
        End
    }
}
