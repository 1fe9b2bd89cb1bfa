namespace DistanceMobileCore.Types
{
    /// <summary>
    /// Base of the JSON replies read with JsonLib.Deserialize; each reply type maps its own fields.
    /// </summary>
    public class BaseResponse
    {
    }
}
