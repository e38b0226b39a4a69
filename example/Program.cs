/*
 * Builds a small project in the in-memory Host and runs the runtime check, the device lookup and
 * the alarm-object helpers on it. It then sorts OPC UA user token policies and builds a
 * SysContext, printing each result. The one Host serves every host-side role, so it is passed for
 * each of them. A parent must be added before its children, since each Add needs the parent GUID
 * returned by an earlier Add.
 */
using System;
using System.Collections.Generic;
using ElreVia.StandIn;
using ELREVIA.CommunicationShared;
using ELREVIA.OpcUaNodeSetExportClient;
using Opc.Ua;

namespace ELREVIA.Example
{
    /// <summary>
    /// Calls the library's helpers once each on a small project of the stand-in host.
    /// </summary>
    internal static class Program
    {
        private static void Main()
        {
            var host = new Host();
            var newRuntime = new DeviceIdentification();
            var oldRuntime = new DeviceIdentification();
            // Each DeviceIdentification is its own instance with reference equality, so the two
            // registrations stay separate keys in the host's settings dictionary.
            host.AddTargetSettings(newRuntime, new TargetSettings("3.5.21.0"));
            host.AddTargetSettings(oldRuntime, new TargetSettings("3.5.19.0"));
            Guid plc = host.Add("PLC", Guid.Empty, new Device(newRuntime));
            Guid oldPlc = host.Add("OldPLC", Guid.Empty, new Device(oldRuntime));
            Guid application = host.Add("Application", plc, new PlainObject());
            Guid alarmConfiguration = host.Add("AlarmConfiguration", application, new AlarmConfiguration());
            Guid alarmGroup = host.Add("AlarmGroup", alarmConfiguration, new AlarmGroup());
            // The cast holds only because every registered setting is a TargetSettings; any other
            // type would throw InvalidCastException.
            RuntimeVersionCheck.CallbackRuntimeVersion runtimeVersion = target => ((TargetSettings)target).RuntimeVersion;

            Console.WriteLine("PLC supported: " + RuntimeVersionCheck.IsSupportedRuntime(host, host, host, host, runtimeVersion, alarmGroup));
            Console.WriteLine("OldPLC supported: " + RuntimeVersionCheck.IsSupportedRuntime(host, host, host, host, runtimeVersion, oldPlc));
            // The result is dereferenced at once, and the tests show this lookup gives null when
            // no device lies above the object, so the line needs AlarmGroup to sit under PLC.
            Console.WriteLine("Device of AlarmGroup: " + RuntimeVersionCheck.FindContainingDeviceObject(host, host, host.Handle, alarmGroup).MetaObject.Name);
            Console.WriteLine("AlarmGroup is an alarm group: " + UtilsService.IsAlarmGroup(alarmGroup, host, host));
            Console.WriteLine("Name of AlarmGroup: " + UtilsService.GetObjectName(alarmGroup, host, host));
            Console.WriteLine("Alarm manager of AlarmGroup: " + UtilsService.GetObjectName(UtilsService.GetAlarmManagerGuid(host.Handle, alarmGroup, host), host, host));

            var policies = new List<UserTokenPolicy>
            {
                new UserTokenPolicy { TokenType = UserTokenType.Certificate },
                new UserTokenPolicy { TokenType = UserTokenType.UserName },
                new UserTokenPolicy { TokenType = UserTokenType.Anonymous }
            };
            policies.Sort(new PreferredUserIdentityOrder());
            // The comparer puts Anonymous and then UserName first, which leaves Certificate in
            // third place.
            Console.WriteLine("User token order: " + string.Join(", ", policies.ConvertAll(policy => policy.TokenType)));

            var namespaces = new NamespaceTable();
            namespaces.Append("http://opcfoundation.org/UA/");
            namespaces.Append("urn:elrevia:plc");
            var serverUris = new StringTable();
            serverUris.Append("urn:elrevia:server");
            var context = new SysContext(namespaces, serverUris);
            // Indexes follow append order, so 0 reads the first namespace appended and 1 the
            // second.
            Console.WriteLine("Namespaces: " + context.NamespaceUris.GetString(0) + ", " + context.NamespaceUris.GetString(1));
            Console.WriteLine("Server: " + context.ServerUris.GetString(0));
        }
    }
}
