/*
 * Declares the dependency-injection container contract: callers register type mappings, each keyed
 * by an optional name and a Unity lifetime manager, check whether a type is registered
 * (generically or by Type), and resolve instances by type and name.
 */
using System;
using Unity.Lifetime;

namespace TORREBEX.Container
{
    /// <summary>
    /// 依赖注入容器接口
    /// </summary>
    public interface INresContainer
    {
        /// <summary>
        /// 类型是否已注册（name为null表示默认注册）
        /// </summary>
        bool IsRegistered<T>(string name = null);

        /// <summary>
        /// Non-generic counterpart of IsRegistered&lt;T&gt;, for types known only at run time; a
        /// null name again checks the default registration.
        /// </summary>
        bool IsRegistered(Type t, string name = null);

        /// <summary>
        /// 注册TFrom到TTo的映射，重复注册覆盖原有注册
        /// </summary>
        void RegisterType<TFrom, TTo>(ITypeLifetimeManager lifetimeManager) where TTo : TFrom;

        /// <summary>
        /// 注册类型本身
        /// </summary>
        void RegisterType(Type t, string name, ITypeLifetimeManager lifetimeManager = null);

        /// <summary>
        /// 注册from到to的映射，lifetimeManager为null时每次解析创建新实例
        /// </summary>
        void RegisterType(Type from, Type to, string name, ITypeLifetimeManager lifetimeManager = null);

        /// <summary>
        /// 解析实例
        /// </summary>
        T Resolve<T>(string name = null);
    }
}
