using System;
using System.Linq;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.TargetSettings;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.Core.Device;
using _3S.ElreVia.ObjectManagerUtilities;

namespace ELREVIA.CommunicationShared
{
    /// <summary>
    /// Checks if the opcuaclient runtime meets a minimum version requirement.
    /// </summary>
    internal static class RuntimeVersionCheck
    {
        /// <summary>
        /// Minimum runtime version required for the feature (plugin or exporter).
        /// </summary>
        private readonly static Version SUPPORTED_VERSION = new Version(3, 5, 21);

        /// <summary>
        /// Callback to be invoked with a target settings object. Return value is the runtimeversion.
        /// </summary>
        /// <param name="target">Target settings</param>
        /// <returns></returns>
        internal delegate string CallbackRuntimeVersion(ITargetSettings target);

        /// <summary>
        /// Checks if the deviceobject found using the given guid targets a runtime version greater or equal to the supported version.
        /// </summary>
        /// <param name="engine">Engine object</param>
        /// <param name="objectMgrUtils">Object manager utils</param>
        /// <param name="objectMgr">Object manager</param>
        /// <param name="targetSettingsManager">Target settings manager</param>
        /// <param name="callbackRuntimeVersion">Callback to get version from platform-specific TargetSettings</param>
        /// <returns></returns>
        internal static bool IsSupportedRuntime(IEngine9 engine, IObjectManagerUtilities objectMgrUtils, IObjectManager8 objectMgr, ITargetSettingsManager targetSettingsManager, CallbackRuntimeVersion callbackRuntimeVersion, Guid objectGuid)
        {
            return GetRuntimeVersion(engine, objectMgrUtils, objectMgr, targetSettingsManager, callbackRuntimeVersion, objectGuid) >= SUPPORTED_VERSION;
        }

        /// <summary>
        /// Gets the runtime version targeted by the deviceobject found using the given guid.
        /// </summary>
        /// <param name="engine">Engine object</param>
        /// <param name="objectMgrUtils">Object manager utils</param>
        /// <param name="objectMgr">Object manager</param>
        /// <param name="targetSettingsManager">Target settings manager</param>
        /// <param name="callbackRuntimeVersion">Callback to get version from platform-specific TargetSettings</param>
        /// <returns>Runtime version</returns>
        private static Version GetRuntimeVersion(IEngine9 engine, IObjectManagerUtilities objectMgrUtils, IObjectManager8 objectMgr, ITargetSettingsManager targetSettingsManager, CallbackRuntimeVersion callbackRuntimeVersion, Guid objectGuid)
        {
            // A primary project must be loaded. The guid is looked up only within that project.
            IProject PrimaryProject = engine.Projects.PrimaryProject;
            ITargetSettings targetSettings = FindTargetSettings(objectMgrUtils, objectMgr, targetSettingsManager, PrimaryProject.Handle, objectGuid);
            if (targetSettings == null)
            {
                // A missing device or missing target settings raises this exception rather than
                // giving false, so IsSupportedRuntime never reports such a case as unsupported.
                throw new InvalidOperationException("No Device object or runtime version target settings found!");
            }
            // Version.Parse throws on a null or malformed string. The callback must return
            // "major.minor[.build[.revision]]".
            return Version.Parse(callbackRuntimeVersion(targetSettings));
        }

        /// <summary>
        /// Find (containing) device object.
        /// </summary>
        /// <param name="objectMgrUtils">Object manager utils</param>
        /// <param name="objectMgr">Object manager</param>
        /// <param name="nProjectHandle">Project handle</param>
        /// <param name="objectGuid">Object guid</param>
        /// <returns></returns>
        internal static IDeviceObject FindContainingDeviceObject(IObjectManagerUtilities objectMgrUtils, IObjectManager objectMgr, int nProjectHandle, Guid objectGuid)
        {
            IMetaObjectStub deviceObjectStub = objectMgr.GetMetaObjectStub(nProjectHandle, objectGuid);
            // The object itself is tested first, so a device guid resolves to itself. An unknown
            // ObjectType fails the pattern match and falls through to the owner search.
            if (deviceObjectStub.ObjectType is Type t && UtilsService.IsOfType(t, typeof(IDeviceObject)))
            {
                // The cast gives null if the loaded object does not implement IDeviceObject.
                return objectMgr.GetObjectToRead(deviceObjectStub.ProjectHandle, deviceObjectStub.ObjectGuid).Object as IDeviceObject;
            }
            deviceObjectStub = objectMgrUtils.FindOwningObject(nProjectHandle, objectGuid, typeof(IDeviceObject));
            if (deviceObjectStub != null)
            {
                return objectMgr.GetObjectToRead(deviceObjectStub.ProjectHandle, deviceObjectStub.ObjectGuid).Object as IDeviceObject;
            }
            // Neither the object nor any of its owners is a device.
            return null;
        }

        /// <summary>
        /// Gets target settings object for the device.
        /// </summary>
        /// <param name="objectMgrUtils">Object manager utils</param>
        /// <param name="objectMgr">Object manager</param>
        /// <param name="nProjectHandle">Project handle</param>
        /// <param name="objectGuid">Object guid</param>
        /// <param name="bNoSimulation">Parameter for device identification without simulation</param>
        /// <returns></returns>
        private static ITargetSettings FindTargetSettings(IObjectManagerUtilities objectMgrUtils, IObjectManager objectMgr, ITargetSettingsManager targetSettingsManager, int nProjectHandle, Guid objectGuid, bool bNoSimulation = false)
        {
            IDeviceObject containingDeviceObject = FindContainingDeviceObject(objectMgrUtils, objectMgr, nProjectHandle, objectGuid);
            if (containingDeviceObject == null)
            {
                return null;
            }
            IDeviceIdentification deviceIdentification = null;
            // GetRuntimeVersion never passes true, so it always uses the simulation-aware
            // identification. The cast below throws if the device does not implement
            // IDeviceObject5.
            if (bNoSimulation)
            {
                deviceIdentification = ((IDeviceObject5)containingDeviceObject).DeviceIdentificationNoSimulation;
            }
            else
            {
                deviceIdentification = containingDeviceObject.DeviceIdentification;
            }
            return targetSettingsManager.Settings.GetTargetSettingsById(deviceIdentification);
        }
    }
}
