/*
 * Checks that PreferredUserIdentityOrder sorts anonymous and then user-name policies ahead of the
 * rest. It also checks that SysContext hands back the very tables it was given and throws
 * NotSupportedException for members it does not support.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ELREVIA.OpcUaNodeSetExportClient;
using Opc.Ua;
using Xunit;

namespace ELREVIA.Tests
{
    /// <summary>
    /// PreferredUserIdentityOrder and SysContext over the stand-in OPC UA types.
    /// </summary>
    public class OpcUaNodeSetExportClientTests
    {
        [Fact]
        public void PreferredUserIdentityOrder_PutsAnonymousThenUserNameFirst()
        {
            // Anonymous starts last and UserName second, so the sort has to move both.
            List<UserTokenPolicy> policies = new[] { UserTokenType.IssuedToken, UserTokenType.UserName, UserTokenType.Certificate, UserTokenType.Anonymous }
                .Select(tokenType => new UserTokenPolicy { TokenType = tokenType }).ToList();
            policies.Sort(new PreferredUserIdentityOrder());
            Assert.Equal(UserTokenType.Anonymous, policies[0].TokenType);
            Assert.Equal(UserTokenType.UserName, policies[1].TokenType);
            // Only the first two places are fixed, so the order of IssuedToken and Certificate is
            // left unchecked.
            Assert.DoesNotContain(policies[2].TokenType, new[] { UserTokenType.Anonymous, UserTokenType.UserName });
        }

        [Fact]
        public void SysContext_GivesItsTablesAndRefusesWhatItDoesNotSupport()
        {
            var namespaces = new NamespaceTable();
            namespaces.Append("urn:elrevia:plc");
            var serverUris = new StringTable();
            serverUris.Append("urn:elrevia:server");
            ISystemContext context = new SysContext(namespaces, serverUris);
            // Assert.Same requires the context to keep the table instances it was given.
            Assert.Same(namespaces, context.NamespaceUris);
            Assert.Same(serverUris, context.ServerUris);
            Assert.IsType<TypeTable>(context.TypeTable);
            Assert.Throws<NotSupportedException>(() => context.PreferredLocales);
            Assert.Throws<NotSupportedException>(() => context.AuditEntryId);
            Assert.Throws<NotSupportedException>(() => context.NodeIdFactory);
        }
    }
}
