/*
 * Lifetime setting with exactly two values, Single (0) and Muit (1).
 */
namespace TORREBEX.Core
{
    using System;

    public enum EnumLifeTime
    {
        Single,
        Muit
    }
}
