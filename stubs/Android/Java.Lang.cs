// Stand-in for Java.Lang.Object, the base of every Android object the app gets back from Java
// (Context.GetSystemService returns one).
namespace Java.Lang
{
    public class Object
    {
    }
}
