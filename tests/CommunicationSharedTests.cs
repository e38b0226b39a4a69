using System;
using _3S.ElreVia.AlarmConfigurationObjects;
using _3S.ElreVia.DeviceObject;
using ElreVia.StandIn;
using ELREVIA.CommunicationShared;
using Xunit;

namespace ELREVIA.Tests
{
    /// <summary>
    /// RuntimeVersionCheck and UtilsService on a small project of the stand-in host.
    /// </summary>
    public class CommunicationSharedTests
    {
        /// <summary>
        /// Every setting added in the constructor is a TargetSettings, so this cast cannot fail
        /// here.
        /// </summary>
        private static readonly RuntimeVersionCheck.CallbackRuntimeVersion RuntimeVersion = target => ((TargetSettings)target).RuntimeVersion;

        private readonly Host _host = new Host();
        private readonly Guid _plc;
        private readonly Guid _oldPlc;
        private readonly Guid _alarmConfiguration;
        private readonly Guid _folder;
        private readonly Guid _alarmGroup;
        /// <summary>
        /// Library has no device and no alarm configuration above it, and the tests use it for the
        /// not-found and failure cases.
        /// </summary>
        private readonly Guid _library;

        public CommunicationSharedTests()
        {
            var newRuntime = new DeviceIdentification();
            var oldRuntime = new DeviceIdentification();
            _host.AddTargetSettings(newRuntime, new TargetSettings("3.5.21"));
            _host.AddTargetSettings(oldRuntime, new TargetSettings("3.5.20.9"));
            _plc = _host.Add("PLC", Guid.Empty, new Device(newRuntime));
            _oldPlc = _host.Add("OldPLC", Guid.Empty, new Device(oldRuntime));
            Guid application = _host.Add("Application", _plc, new PlainObject());
            _alarmConfiguration = _host.Add("AlarmConfiguration", application, new AlarmConfiguration());
            // Folder puts a plain object between configuration and group. That shows the alarm
            // manager is still found across it, and that a plain folder is not taken for an alarm
            // group.
            _folder = _host.Add("Folder", _alarmConfiguration, new PlainObject());
            _alarmGroup = _host.Add("AlarmGroup", _folder, new AlarmGroup());
            _library = _host.Add("Library", Guid.Empty, new PlainObject());
        }

        [Fact]
        public void IsSupportedRuntime_ComparesTheContainingDevicesRuntimeWithTheMinimum()
        {
            // AlarmGroup is no device itself, so the check goes up to PLC and reads 3.5.21.
            Assert.True(RuntimeVersionCheck.IsSupportedRuntime(_host, _host, _host, _host, RuntimeVersion, _alarmGroup));
            Assert.False(RuntimeVersionCheck.IsSupportedRuntime(_host, _host, _host, _host, RuntimeVersion, _oldPlc));
            // Library has no containing device, and the check throws instead of returning false.
            Assert.Throws<InvalidOperationException>(() => RuntimeVersionCheck.IsSupportedRuntime(_host, _host, _host, _host, RuntimeVersion, _library));
        }

        [Fact]
        public void FindContainingDeviceObject_GivesTheDeviceItselfOrItsOwner()
        {
            IDeviceObject plc = RuntimeVersionCheck.FindContainingDeviceObject(_host, _host, _host.Handle, _plc);
            Assert.Equal(_plc, plc.MetaObject.ObjectGuid);
            // Assert.Same passes because Host hands back the stored Device instance each time, not
            // a new object.
            Assert.Same(plc, RuntimeVersionCheck.FindContainingDeviceObject(_host, _host, _host.Handle, _alarmGroup));
            Assert.Null(RuntimeVersionCheck.FindContainingDeviceObject(_host, _host, _host.Handle, _library));
        }

        [Fact]
        public void TypeChecks_TellAlarmGroupsAndConfigurationsFromOtherObjects()
        {
            Assert.True(UtilsService.IsOfType(typeof(AlarmGroup), typeof(IAlarmGroupObject)));
            Assert.False(UtilsService.IsOfType((Type)null, typeof(IAlarmGroupObject)));
            Assert.True(UtilsService.IsAlarmConfiguration(_host.GetObjectToRead(_host.Handle, _alarmConfiguration)));
            Assert.True(UtilsService.IsAlarmGroup(_host.GetObjectToRead(_host.Handle, _alarmGroup)));
            // A GUID the host never issued gives false rather than an exception.
            Assert.False(UtilsService.IsAlarmGroup(_host.Handle, Guid.NewGuid(), _host));
            Assert.True(UtilsService.IsAlarmGroup(_alarmGroup, _host, _host));
            Assert.False(UtilsService.IsAlarmGroup(_folder, _host, _host));
            // The GUID overload reads the engine's primary project, so clearing it makes the next
            // call throw with the message checked below.
            _host.PrimaryProject = null;
            Assert.Equal("No primary project loaded.", Assert.Throws<InvalidOperationException>(() => UtilsService.IsAlarmGroup(_alarmGroup, _host, _host)).Message);
        }

        [Fact]
        public void GetObjectName_GivesTheNameOrTheGuidsString()
        {
            Assert.Equal("AlarmGroup", UtilsService.GetObjectName(_alarmGroup, _host, _host));
            Guid missing = Guid.NewGuid();
            // An unknown GUID yields its own string form in place of a name.
            Assert.Equal(missing.ToString(), UtilsService.GetObjectName(missing, _host, _host));
        }

        [Fact]
        public void GetAlarmManagerGuid_FindsTheAlarmConfigurationAboveTheGroup()
        {
            var alarmGroup = (IAlarmGroupObject)_host.GetObjectToRead(_host.Handle, _alarmGroup).Object;
            Assert.Equal(_alarmConfiguration, UtilsService.GetAlarmManagerGuid(alarmGroup, _host));
            Assert.Equal(_alarmConfiguration, UtilsService.GetAlarmManagerGuid(_host.Handle, _alarmGroup, _host));
            // Both overloads give Guid.Empty when no alarm configuration is found, including for a
            // null group.
            Assert.Equal(Guid.Empty, UtilsService.GetAlarmManagerGuid(_host.Handle, _library, _host));
            Assert.Equal(Guid.Empty, UtilsService.GetAlarmManagerGuid(null, _host));
        }
    }
}
