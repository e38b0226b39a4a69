// Stand-in for the ElreVia development system (the PLC IDE that loads this plug-in) and its API, _3S.ElreVia.*.
// It is not the host: the interfaces hold only the members the plug-in calls, and Host is a plain
// in-memory engine with one primary project, so that the plug-in's helpers run as the IDE runs them.
using System;
using System.Collections.Generic;
using _3S.ElreVia.AlarmConfigurationObjects;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Device;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.TargetSettings;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.ObjectManagerUtilities;

namespace _3S.ElreVia.Core
{
    public interface IEngine9
    {
        IProjects Projects { get; }
    }

    public interface IProjects
    {
        IProject PrimaryProject { get; }
    }
}

namespace _3S.ElreVia.Core.Objects
{
    public interface IProject
    {
        int Handle { get; }
    }

    public interface IObject
    {
        IMetaObject MetaObject { get; }
    }

    public interface IMetaObjectStub
    {
        int ProjectHandle { get; }
        Guid ObjectGuid { get; }
        Type ObjectType { get; }
    }

    public interface IMetaObject : IMetaObjectStub
    {
        Guid ParentObjectGuid { get; }
        string Name { get; }
        IObject Object { get; }
    }

    public interface IObjectManager
    {
        bool ExistsObject(int projectHandle, Guid objectGuid);
        IMetaObject GetObjectToRead(int projectHandle, Guid objectGuid);
        IMetaObjectStub GetMetaObjectStub(int projectHandle, Guid objectGuid);
    }

    public interface IObjectManager8 : IObjectManager
    {
    }
}

namespace _3S.ElreVia.Core.TargetSettings
{
    public interface ITargetSettings
    {
    }

    public interface ITargetSettingsManager
    {
        ITargetSettingsCollection Settings { get; }
    }

    public interface ITargetSettingsCollection
    {
        ITargetSettings GetTargetSettingsById(IDeviceIdentification deviceIdentification);
    }
}

namespace _3S.ElreVia.Core.Device
{
    public interface IDeviceIdentification
    {
    }
}

namespace _3S.ElreVia.DeviceObject
{
    public interface IDeviceObject : IObject
    {
        IDeviceIdentification DeviceIdentification { get; }
    }

    public interface IDeviceObject5 : IDeviceObject
    {
        IDeviceIdentification DeviceIdentificationNoSimulation { get; }
    }
}

namespace _3S.ElreVia.ObjectManagerUtilities
{
    public interface IObjectManagerUtilities
    {
        IMetaObjectStub FindOwningObject(int projectHandle, Guid objectGuid, Type type);
    }
}

namespace _3S.ElreVia.AlarmConfigurationObjects
{
    public interface IAlarmConfigurationObject : IObject
    {
    }

    public interface IAlarmGroupObject : IObject
    {
    }
}

namespace ElreVia.StandIn
{
    /// <summary>
    /// In-memory engine with one primary project; also its object manager and target-settings manager.
    /// </summary>
    public class Host : IEngine9, IProjects, IProject, IObjectManager8, IObjectManagerUtilities, ITargetSettingsManager, ITargetSettingsCollection
    {
        private readonly Dictionary<Guid, MetaObject> _objects = new Dictionary<Guid, MetaObject>();
        private readonly Dictionary<IDeviceIdentification, ITargetSettings> _targetSettings = new Dictionary<IDeviceIdentification, ITargetSettings>();

        public Host()
        {
            PrimaryProject = this;
        }

        public IProjects Projects => this;

        /// <summary>
        /// The project itself; null once it is closed.
        /// </summary>
        public IProject PrimaryProject { get; set; }

        public int Handle => 1;

        public ITargetSettingsCollection Settings => this;

        /// <summary>
        /// Adds an object under the given parent (Guid.Empty for a top object) and returns its new GUID.
        /// </summary>
        public Guid Add(string name, Guid parentGuid, PlainObject obj)
        {
            var metaObject = new MetaObject(Handle, Guid.NewGuid(), parentGuid, name, obj);
            obj.MetaObject = metaObject;
            _objects.Add(metaObject.ObjectGuid, metaObject);
            return metaObject.ObjectGuid;
        }

        public void AddTargetSettings(IDeviceIdentification deviceIdentification, ITargetSettings targetSettings)
        {
            _targetSettings.Add(deviceIdentification, targetSettings);
        }

        public bool ExistsObject(int projectHandle, Guid objectGuid)
        {
            return GetObjectToRead(projectHandle, objectGuid) != null;
        }

        public IMetaObject GetObjectToRead(int projectHandle, Guid objectGuid)
        {
            return projectHandle == Handle && _objects.TryGetValue(objectGuid, out MetaObject metaObject) ? metaObject : null;
        }

        public IMetaObjectStub GetMetaObjectStub(int projectHandle, Guid objectGuid)
        {
            return GetObjectToRead(projectHandle, objectGuid);
        }

        public IMetaObjectStub FindOwningObject(int projectHandle, Guid objectGuid, Type type)
        {
            IMetaObject metaObject = GetObjectToRead(projectHandle, objectGuid);
            while (metaObject != null)
            {
                metaObject = GetObjectToRead(projectHandle, metaObject.ParentObjectGuid);
                if (metaObject != null && type.IsAssignableFrom(metaObject.ObjectType))
                {
                    return metaObject;
                }
            }
            return null;
        }

        public ITargetSettings GetTargetSettingsById(IDeviceIdentification deviceIdentification)
        {
            return _targetSettings.TryGetValue(deviceIdentification, out ITargetSettings targetSettings) ? targetSettings : null;
        }
    }

    public class MetaObject : IMetaObject
    {
        public MetaObject(int projectHandle, Guid objectGuid, Guid parentObjectGuid, string name, IObject obj)
        {
            ProjectHandle = projectHandle;
            ObjectGuid = objectGuid;
            ParentObjectGuid = parentObjectGuid;
            Name = name;
            Object = obj;
        }

        public int ProjectHandle { get; }
        public Guid ObjectGuid { get; }
        public Guid ParentObjectGuid { get; }
        public string Name { get; }
        public IObject Object { get; }
        public Type ObjectType => Object.GetType();
    }

    /// <summary>
    /// A plain object, such as an application or a folder; the base of the other objects.
    /// </summary>
    public class PlainObject : IObject
    {
        public IMetaObject MetaObject { get; internal set; }
    }

    public class Device : PlainObject, IDeviceObject5
    {
        public Device(IDeviceIdentification deviceIdentification)
        {
            DeviceIdentification = deviceIdentification;
        }

        public IDeviceIdentification DeviceIdentification { get; }
        public IDeviceIdentification DeviceIdentificationNoSimulation => DeviceIdentification;
    }

    public class AlarmConfiguration : PlainObject, IAlarmConfigurationObject
    {
    }

    public class AlarmGroup : PlainObject, IAlarmGroupObject
    {
    }

    public class DeviceIdentification : IDeviceIdentification
    {
    }

    /// <summary>
    /// Target settings carrying the runtime version that the caller's CallbackRuntimeVersion reads.
    /// </summary>
    public class TargetSettings : ITargetSettings
    {
        public TargetSettings(string runtimeVersion)
        {
            RuntimeVersion = runtimeVersion;
        }

        public string RuntimeVersion { get; }
    }
}
