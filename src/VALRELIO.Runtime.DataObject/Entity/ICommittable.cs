namespace VALRELIO.Runtime.DataObject.Entity
{
    /// <summary>
    /// 可提交的数据对象
    /// </summary>
    public interface ICommittable
    {
        /// <summary>
        /// 接受对数据对象所做的全部更改。
        /// </summary>
        void AcceptChanges();

        /// <summary>
        /// 回滚自上次 <see cref="AcceptChanges()"/> 调用以来对数据对象执行的所有挂起更改。
        /// </summary>
        void RejectChanges();

        /// <summary>
        /// 是否含有可提交的状态变化
        /// </summary>
        /// <returns></returns>
        ///  <seealso cref="AcceptChanges()"/>
        ///  <seealso cref="RejectChanges()"/>
        bool HasCommittableChanges();
    }
}
