/*
 * Minimal ISystemContext for the OPC UA stack. It holds only the namespace table and server URI
 * table given to the constructor, plus a type table built over those namespaces. The remaining
 * members either return a fresh default object on each read or throw NotSupportedException, so
 * callers that read PreferredLocales, AuditEntryId or NodeIdFactory get an exception.
 */
using Opc.Ua;
using System.Collections.Generic;

namespace ELREVIA.OpcUaNodeSetExportClient
{
    /// <summary>
    /// System context.
    /// </summary>
    internal class SysContext : ISystemContext
    {
        private NamespaceTable _namespaceUris;
        private StringTable _serverUris;
        private TypeTable _typeTable;

        public SysContext(NamespaceTable namespaces, StringTable serverUris)
        {
            _namespaceUris = namespaces;
            _serverUris = serverUris;
            // The type table is created over the same namespace table that NamespaceUris returns.
            _typeTable = new TypeTable(namespaces);
        }

        /// <summary>
        /// SystemHandle, SessionId and UserIdentity each build a new default instance on every
        /// read, so two reads never give the same reference.
        /// </summary>
        public object SystemHandle => new object();

        public NodeId SessionId => new NodeId();

        public IUserIdentity UserIdentity => new UserIdentity();

        public IList<string> PreferredLocales
        {
            get
            {
                throw new System.NotSupportedException();
            }
        }

        public string AuditEntryId
        {
            get
            {
                throw new System.NotSupportedException();
            }
        }

        public NamespaceTable NamespaceUris
        {
            get
            {
                return _namespaceUris;
            }
        }

        public StringTable ServerUris
        {
            get
            {
                return _serverUris;
            }
        }

        public ITypeTable TypeTable
        {
            get
            {
                return _typeTable;
            }
        }

        public IEncodeableFactory EncodeableFactory
        {
            get
            {
                // A new factory is created on each get; the context keeps no factory instance, and
                // the same holds for NodeStateFactory below.
                return new EncodeableFactory();
            }
        }

        public INodeIdFactory NodeIdFactory
        {
            get
            {
                throw new System.NotSupportedException();
            }
        }

        public NodeStateFactory NodeStateFactory
        {
            get
            {
                return new NodeStateFactory();
            }
        }
    }
}
