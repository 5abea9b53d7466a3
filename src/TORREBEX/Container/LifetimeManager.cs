namespace TORREBEX.Container
{
    /// <summary>
    /// 实例生命周期
    /// </summary>
    public abstract class LifetimeManager
    {
        /// <summary>
        /// 对应的Unity生命周期（每次注册新建一个）
        /// </summary>
        internal abstract Unity.Lifetime.ITypeLifetimeManager CreateUnityLifetime();
    }

    /// <summary>
    /// 容器内单一实例：第一次解析时创建，之后共用
    /// </summary>
    public class ContainerControlledLifetimeManager : LifetimeManager
    {
        internal override Unity.Lifetime.ITypeLifetimeManager CreateUnityLifetime()
        {
            return new Unity.Lifetime.ContainerControlledLifetimeManager();
        }
    }
}
