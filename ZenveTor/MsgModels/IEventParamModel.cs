namespace ZenveTor.MsgModels
{
    /// <summary>
    /// 事件参数模型，ZenveTorParamModel.EventParam 承载其具体类型
    /// </summary>
    public interface IEventParamModel
    {
    }
}
