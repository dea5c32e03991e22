// Plain stand-in for Unity Test Tools' assertion bases (ActionBase, ComparerBase, ComparerBaseGeneric<T1,T2>, AssertionComponent; outside code on no registry): what the game's UnityTest comparers build on.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace UnityTest
{
    /// <summary>
    /// One check on a value read from a GameObject by a dotted member path: the first part may name
    /// a component ("Transform.position.x"); an empty path gives the GameObject itself.
    /// </summary>
    public abstract class ActionBase : ScriptableObject
    {
        public GameObject go;
        public string thisPropertyPath = "";
        private MemberResolver resolver;

        public bool Compare()
        {
            if (resolver == null)
            {
                resolver = new MemberResolver(go, thisPropertyPath);
            }
            return Compare(resolver.GetValue(UseCache));
        }

        protected abstract bool Compare(object objVal);

        // With the cache, the member path is looked up once; the value is read on every check.
        protected virtual bool UseCache { get { return false; } }

        public virtual Type[] GetAccepatbleTypesForA() { return null; }

        public virtual Type GetParameterType() { return typeof(object); }

        /// <summary>
        /// This stub only logs an error line; the Unity Test Tools version logs an
        /// AssertionException that points at the failing assertion's object.
        /// </summary>
        public virtual void Fail(AssertionComponent assertion)
        {
            Debug.LogError("Assertion failed: " + GetType().Name + " on " + assertion.name + " (" + thisPropertyPath + ")");
        }
    }

    /// <summary>
    /// Compares the value with another GameObject's member, a constant, or null.
    /// </summary>
    public abstract class ComparerBase : ActionBase
    {
        public enum CompareToType { CompareToObject, CompareToConstantValue, CompareToNull }

        public CompareToType compareToType = CompareToType.CompareToObject;
        public GameObject other;
        public string otherPropertyPath = "";
        private MemberResolver otherResolver;

        protected abstract bool Compare(object a, object b);

        protected virtual object ConstValue { get { return null; } }

        protected override bool Compare(object objVal)
        {
            object otherVal = null;
            if (compareToType == CompareToType.CompareToConstantValue)
            {
                otherVal = ConstValue;
            }
            else if (compareToType == CompareToType.CompareToObject && other != null)
            {
                if (otherResolver == null)
                {
                    otherResolver = new MemberResolver(other, otherPropertyPath);
                }
                otherVal = otherResolver.GetValue(UseCache);
            }
            return Compare(objVal, otherVal);
        }
    }

    public abstract class ComparerBaseGeneric<T1, T2> : ComparerBase
    {
        public T2 constantValueGeneric;

        protected override object ConstValue { get { return constantValueGeneric; } }

        protected abstract bool Compare(T1 a, T2 b);

        protected override bool Compare(object a, object b)
        {
            if (b == null && typeof(T2).IsValueType)
            {
                throw new ArgumentException("Null was passed to a value-type argument");
            }
            return Compare((T1)a, (T2)b);
        }

        public override Type[] GetAccepatbleTypesForA() { return new[] { typeof(T1) }; }

        public override Type GetParameterType() { return typeof(T2); }

        protected override bool UseCache { get { return true; } }
    }

    /// <summary>
    /// Holds one action on a GameObject and what its checks gave; UnityTest.Assertions runs them.
    /// </summary>
    public class AssertionComponent : MonoBehaviour
    {
        /// <summary>
        /// In this stub, hasFailed and checksPerformed are only ever read and written by outside
        /// code; the Unity Test Tools component runs its action's checks itself on the lifecycle
        /// events it is set to.
        /// </summary>
        public bool hasFailed;
        public int checksPerformed;
        [SerializeField] private ActionBase m_ActionBase;

        public ActionBase Action
        {
            get { return m_ActionBase; }
            set
            {
                m_ActionBase = value;
                m_ActionBase.go = gameObject;
            }
        }

        private void Awake()
        {
            if (m_ActionBase != null && m_ActionBase.go == null)
            {
                m_ActionBase.go = gameObject;
            }
        }
    }

    internal sealed class MemberResolver
    {
        private readonly GameObject go;
        private readonly string[] path;
        private List<Func<object, object>> steps;

        public MemberResolver(GameObject go, string path)
        {
            this.go = go;
            this.path = string.IsNullOrEmpty(path) ? new string[0] : path.Split('.');
        }

        public object GetValue(bool useCache)
        {
            if (steps == null || !useCache)
            {
                steps = Resolve();
            }
            object value = go;
            foreach (var step in steps)
            {
                value = step(value);
            }
            return value;
        }

        private List<Func<object, object>> Resolve()
        {
            var result = new List<Func<object, object>>();
            Type type = typeof(GameObject);
            for (int i = 0; i < path.Length; i++)
            {
                string part = path[i];
                const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
                FieldInfo field = type.GetField(part, flags);
                PropertyInfo property = field == null ? type.GetProperty(part, flags) : null;
                if (field != null)
                {
                    result.Add(obj => field.GetValue(obj));
                    type = field.FieldType;
                }
                else if (property != null)
                {
                    result.Add(obj => property.GetValue(obj, null));
                    type = property.PropertyType;
                }
                else if (i == 0)
                {
                    Component component = Array.Find(go.GetComponents<Component>(), c => c.GetType().Name == part);
                    if (component == null)
                    {
                        throw new ArgumentException("No member or component " + part + " on " + go.name);
                    }
                    Type componentType = component.GetType();
                    result.Add(obj => ((GameObject)obj).GetComponent(componentType));
                    type = componentType;
                }
                else
                {
                    throw new ArgumentException("No member " + part + " on " + type.Name);
                }
            }
            return result;
        }
    }
}
