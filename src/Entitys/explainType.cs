/*
 * Lists two registration kinds with explicit values 1 and 2, so the default value 0 names neither.
 */
namespace DraroRio.Entitys
{
    public enum explainType
    {
        app注册 =1,
        软件注册 =2
    }
}
