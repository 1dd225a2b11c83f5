// Stand-in for the SSIS API (Microsoft.SqlServer.Dts.Runtime) for running this project's plug-ins
// outside SSIS: only the members the project calls.

using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;

namespace Microsoft.SqlServer.Dts.Runtime
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public sealed class DtsConnectionAttribute : Attribute
    {
        public string ConnectionType { get; set; }
        public string DisplayName { get; set; }
        public string Description { get; set; }
        public string UITypeName { get; set; }
    }

    /// <summary>
    /// Base of a custom connection manager: the object a ConnectionManager wraps.
    /// </summary>
    public abstract class ConnectionManagerBase
    {
        public virtual object AcquireConnection(object txn)
        {
            return null;
        }

        public virtual void ReleaseConnection(object connection)
        {
        }
    }

    /// <summary>
    /// The host's wrapper of a ConnectionManagerBase. CreationName is the inner object's
    /// [DtsConnection] ConnectionType; Properties reach the inner object's public properties.
    /// </summary>
    public class ConnectionManager : IDTSConnectionManager100
    {
        private readonly ConnectionManagerBase _innerObject;

        public ConnectionManager(ConnectionManagerBase innerObject, string name)
        {
            _innerObject = innerObject;
            Name = name;
            ID = "{" + Guid.NewGuid().ToString().ToUpperInvariant() + "}";
            var attribute = (DtsConnectionAttribute)Attribute.GetCustomAttribute(innerObject.GetType(), typeof(DtsConnectionAttribute));
            CreationName = attribute?.ConnectionType;
            // Properties here reach only the inner object's public instance properties. The SSIS
            // connection manager also exposes its own properties, such as Name and
            // ConnectionString.
            Properties = new DtsProperties(innerObject.GetType());
        }

        public string ID { get; }
        public string Name { get; set; }
        public string CreationName { get; }
        public object InnerObject => _innerObject;
        public DtsProperties Properties { get; }

        public object AcquireConnection(object txn)
        {
            return _innerObject.AcquireConnection(txn);
        }

        public void ReleaseConnection(object connection)
        {
            _innerObject.ReleaseConnection(connection);
        }
    }

    /// <summary>
    /// The public instance properties of a connection manager's inner object, by name.
    /// </summary>
    public class DtsProperties
    {
        private readonly Type _type;

        internal DtsProperties(Type type)
        {
            _type = type;
        }

        public bool Contains(object index)
        {
            return Find(index) != null;
        }

        public DtsProperty this[object index]
        {
            get
            {
                var property = Find(index);
                if (property == null)
                {
                    throw new ArgumentException("The property " + index + " was not found.");
                }
                return new DtsProperty(property);
            }
        }

        private PropertyInfo Find(object index)
        {
            var name = index as string;
            // Only a string name finds a property, and an ordinal finds nothing here. The SSIS
            // DtsProperties indexer also accepts an index.
            return name == null ? null : _type.GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
        }
    }

    /// <summary>
    /// Reads and writes one property. The host object may be the ConnectionManager (its inner
    /// object is used) or the inner object itself.
    /// </summary>
    public class DtsProperty
    {
        private readonly PropertyInfo _property;

        internal DtsProperty(PropertyInfo property)
        {
            _property = property;
        }

        public object GetValue(object o)
        {
            return _property.GetValue(Target(o), null);
        }

        public void SetValue(object o, object value)
        {
            _property.SetValue(Target(o), value, null);
        }

        private static object Target(object o)
        {
            var connectionManager = o as ConnectionManager;
            return connectionManager != null ? connectionManager.InnerObject : o;
        }
    }

    /// <summary>
    /// The package's connection managers, found by ID or by name.
    /// </summary>
    public class Connections : IEnumerable<ConnectionManager>
    {
        private readonly List<ConnectionManager> _items = new List<ConnectionManager>();

        public void Add(ConnectionManager connectionManager)
        {
            _items.Add(connectionManager);
        }

        public bool Contains(object index)
        {
            return Find(index) != null;
        }

        public ConnectionManager this[object index]
        {
            get
            {
                var connectionManager = Find(index);
                if (connectionManager == null)
                {
                    throw new ArgumentException("The connection manager " + index + " was not found.");
                }
                return connectionManager;
            }
        }

        public IEnumerator<ConnectionManager> GetEnumerator()
        {
            return _items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        private ConnectionManager Find(object index)
        {
            var key = index as string;
            // Only a string ID or name matches here, with ID tried first, and an int position
            // finds nothing. The SSIS Connections indexer also accepts a position.
            return _items.Find(c => c.ID == key) ?? _items.Find(c => c.Name == key);
        }
    }

    public class DtsConvert
    {
        public static ConnectionManager GetWrapper(IDTSConnectionManager100 connectionManager)
        {
            // This is a plain cast, so only this stub's ConnectionManager passes and any other
            // implementation throws InvalidCastException. SSIS instead builds a managed wrapper
            // around the runtime object.
            return (ConnectionManager)connectionManager;
        }

        public static ConnectionManager ToConnectionManager(IDTSConnectionManager100 connectionManager)
        {
            return GetWrapper(connectionManager);
        }
    }

    /// <summary>
    /// A package variable, e.g. QualifiedName "User::From".
    /// </summary>
    public class Variable : IDTSVariable100
    {
        internal Variable(string nameSpace, string name, object value)
        {
            Name = name;
            QualifiedName = nameSpace + "::" + name;
            Value = value;
        }

        public string Name { get; }
        public string QualifiedName { get; }
        public object Value { get; set; }
    }

    /// <summary>
    /// The package's variables. Add takes "Namespace::Name" or a bare name (namespace User).
    /// </summary>
    public class Variables : IEnumerable<Variable>
    {
        private readonly List<Variable> _items = new List<Variable>();

        public Variable Add(string name, object value)
        {
            // The SSIS Variables.Add takes the name, a read-only flag, the namespace and the value
            // as separate arguments. This stub instead splits "Namespace::Name" at the first
            // separator and makes every variable writable.
            var separator = name.IndexOf("::", StringComparison.Ordinal);
            var variable = separator < 0
                ? new Variable("User", name, value)
                : new Variable(name.Substring(0, separator), name.Substring(separator + 2), value);
            _items.Add(variable);
            return variable;
        }

        public IEnumerator<Variable> GetEnumerator()
        {
            return _items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        internal void Add(Variable variable)
        {
            _items.Add(variable);
        }

        /// <summary>
        /// By qualified name, else by bare name.
        /// </summary>
        internal Variable Find(string name)
        {
            return _items.Find(v => v.QualifiedName == name) ?? _items.Find(v => v.Name == name);
        }
    }

    /// <summary>
    /// Hands a pipeline component the package variables: LockForRead lists names, GetVariables
    /// locks them into a collection that can be read until its Unlock.
    /// </summary>
    public class VariableDispenser : IDTSVariableDispenser100
    {
        private readonly Variables _variables;
        private readonly List<string> _readList = new List<string>();

        public VariableDispenser(Variables variables)
        {
            _variables = variables;
        }

        public void LockForRead(string variable)
        {
            _readList.Add(variable);
        }

        public void GetVariables(out IDTSVariables100 variables)
        {
            var names = _readList.ToArray();
            _readList.Clear();
            var locked = new Variables();
            foreach (var name in names)
            {
                var variable = _variables.Find(name);
                if (variable == null)
                {
                    throw new ArgumentException("The variable " + name + " was not found.");
                }
                // The locked collection shares the same Variable objects as the package list, and
                // nothing blocks writers. SSIS's dispenser takes real read locks.
                locked.Add(variable);
            }
            variables = new LockedVariables(locked);
        }

        private sealed class LockedVariables : IDTSVariables100
        {
            private readonly Variables _locked;
            private bool _unlocked;

            internal LockedVariables(Variables locked)
            {
                _locked = locked;
            }

            public IDTSVariable100 this[object index]
            {
                get
                {
                    if (_unlocked)
                    {
                        throw new InvalidOperationException("The variables have been unlocked.");
                    }
                    var variable = _locked.Find(index as string);
                    if (variable == null)
                    {
                        throw new ArgumentException("The variable " + index + " is not locked in this collection.");
                    }
                    return variable;
                }
            }

            public void Unlock()
            {
                if (_unlocked)
                {
                    throw new InvalidOperationException("The variables have already been unlocked.");
                }
                _unlocked = true;
            }
        }
    }

    /// <summary>
    /// Only named by an unused field of the editor UIs.
    /// </summary>
    public sealed class TaskHost
    {
    }
}
