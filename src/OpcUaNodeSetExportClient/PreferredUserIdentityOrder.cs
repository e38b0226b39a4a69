/*
 * Orders OPC UA user token policies by token type: Anonymous sorts first, UserName second, and all
 * other types after both.
 */
using Opc.Ua;
using System.Collections.Generic;

namespace ELREVIA.OpcUaNodeSetExportClient
{
    internal sealed class PreferredUserIdentityOrder : IComparer<UserTokenPolicy>
    {
        public int Compare(UserTokenPolicy x, UserTokenPolicy y)
        {
            var relative = ToId(x.TokenType).CompareTo(ToId(y.TokenType));
            if (relative != 0)
                return relative;

            // Policies with the same rank compare equal, so their relative order is left to the
            // sort algorithm.
            return 0;
        }

        private int ToId(UserTokenType x)
        {
            switch (x)
            {
                case UserTokenType.Anonymous:
                    return 0;

                case UserTokenType.UserName:
                    return 1;
            }

            // Every other token type maps to int.MaxValue, so all of them tie with each other.
            return int.MaxValue;
        }
    }
}
