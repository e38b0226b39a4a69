// Stand-in for the OPC Foundation's OPC UA stack (Opc.Ua), which no registry here serves.
// It is not the stack: only the types and members that this project and its example call, as plain classes.
using System.Collections.Generic;

namespace Opc.Ua
{
    public enum UserTokenType
    {
        Anonymous,
        UserName,
        Certificate,
        IssuedToken
    }

    public class UserTokenPolicy
    {
        public UserTokenType TokenType { get; set; }
    }

    /// <summary>
    /// Strings in the order they were appended, read back by index.
    /// </summary>
    public class StringTable
    {
        private readonly List<string> _strings = new List<string>();

        public void Append(string value)
        {
            _strings.Add(value);
        }

        /// <summary>
        /// An index past the end throws here, unlike the OPC UA stack, which returns null.
        /// </summary>
        public string GetString(uint index)
        {
            return _strings[(int)index];
        }
    }

    public class NamespaceTable : StringTable
    {
    }

    public interface ITypeTable
    {
    }

    public class TypeTable : ITypeTable
    {
        public TypeTable(NamespaceTable namespaceUris)
        {
        }
    }

    public class NodeId
    {
    }

    public interface IUserIdentity
    {
    }

    public class UserIdentity : IUserIdentity
    {
    }

    public interface IEncodeableFactory
    {
    }

    public class EncodeableFactory : IEncodeableFactory
    {
    }

    public interface INodeIdFactory
    {
    }

    public class NodeStateFactory
    {
    }

    public interface ISystemContext
    {
        object SystemHandle { get; }
        NodeId SessionId { get; }
        IUserIdentity UserIdentity { get; }
        IList<string> PreferredLocales { get; }
        string AuditEntryId { get; }
        NamespaceTable NamespaceUris { get; }
        StringTable ServerUris { get; }
        ITypeTable TypeTable { get; }
        IEncodeableFactory EncodeableFactory { get; }
        INodeIdFactory NodeIdFactory { get; }
        NodeStateFactory NodeStateFactory { get; }
    }
}
