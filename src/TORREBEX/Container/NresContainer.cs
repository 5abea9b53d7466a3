using System;
using Unity;
using Unity.Lifetime;

namespace TORREBEX.Container
{
    /// <summary>
    /// 依赖注入容器，由Unity容器完成注册和解析
    /// </summary>
    public class NresContainer : INresContainer
    {
        private readonly IUnityContainer container = new UnityContainer();

        public bool IsRegistered<T>(string name = null)
        {
            return IsRegistered(typeof(T), name);
        }

        public bool IsRegistered(Type t, string name = null)
        {
            return container.IsRegistered(t, name);
        }

        public void RegisterType<TFrom, TTo>(ITypeLifetimeManager lifetimeManager) where TTo : TFrom
        {
            RegisterType(typeof(TFrom), typeof(TTo), null, lifetimeManager);
        }

        public void RegisterType(Type t, string name, ITypeLifetimeManager lifetimeManager = null)
        {
            RegisterType(t, t, name, lifetimeManager);
        }

        public void RegisterType(Type from, Type to, string name, ITypeLifetimeManager lifetimeManager = null)
        {
            // 没有生命周期时为瞬时注册：每次解析都创建新实例
            container.RegisterType(from, to, name, lifetimeManager ?? new TransientLifetimeManager());
        }

        public T Resolve<T>(string name = null)
        {
            return (T)container.Resolve(typeof(T), name);
        }
    }
}
