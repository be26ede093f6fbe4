// Stand-in for UnityEngine.GameObject: a scene object holding components and an active flag.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject
    {
        private readonly List<MonoBehaviour> _components = new List<MonoBehaviour>();

        /// <summary>
        /// The name is ignored here; Unity's constructor names the object with it.
        /// </summary>
        public GameObject(string name)
        {
        }

        public bool activeSelf { get; private set; } = true;

        public void SetActive(bool value)
        {
            activeSelf = value;
        }

        public T AddComponent<T>() where T : MonoBehaviour, new()
        {
            T component = new T();
            component.gameObject = this;
            _components.Add(component);
            return component;
        }

        public MonoBehaviour GetComponent(Type type)
        {
            return _components.Find(type.IsInstanceOfType);
        }
    }
}
