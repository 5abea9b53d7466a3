/*
 * Holds a binding's name, key and owner through get/set method pairs, with no validation or
 * defaults beyond null.
 */
namespace WeakBindings {

    using System;

    #region BindingEntry

    internal class BindingEntry {

        #region Fields

        private string name;

        private string key;

        /// <summary>
        /// Held as a WeakReference, which the caller supplies, so the entry does not keep its owner
        /// alive.
        /// </summary>
        private WeakReference owner;

        #endregion Fields

        #region Methods

        public string GetName() {
            return name;
        }

        public void SetName(string value) {
            name = value;
        }

        public string GetKey() {
            return key;
        }

        public void SetKey(string value) {
            key = value;
        }

        public WeakReference GetOwner() {
            return owner;
        }

        public void SetOwner(WeakReference value) {
            owner = value;
        }

        #endregion Methods
    }

    #endregion BindingEntry
}
