namespace VALRELIO.Runtime.Core.Emit
{
    /// <summary>
    /// 标识动态生成的类型
    /// </summary>
    public interface IDynamicObject
    {
    }
}
