/*
 * Type checks and object-manager lookups used by the communication code. IsOfType(Type, Type) is
 * the core test; the IMetaObject overloads apply it to the runtime type of the wrapped Object, and
 * the alarm checks build on those. Several helpers first get the handle of the engine's primary
 * project. GetObjectName falls back to the guid's string form. GetAlarmManagerGuid walks up the
 * parent chain and returns Guid.Empty when it finds nothing.
 */
using System;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.AlarmConfigurationObjects;

namespace ELREVIA.CommunicationShared
{
    /// <summary>
    /// Generic helper functions for checking types and inheritance, and project and object management.
    /// </summary>
    internal static class UtilsService
    {
        /// <summary>
        /// Returns true when lhv is rhv itself, derives from it or implements it; for example
        /// IsOfType(typeof(string), typeof(object)) is true, while the reversed call is false.
        /// </summary>
        internal static bool IsOfType(Type lhv, Type rhv)
        {
            // Given object type is null OR given interface type is null
            if (lhv is null || rhv is null)
            {
                // A null on either side counts as no match instead of throwing, so callers can
                // pass an ObjectType or Object that did not resolve.
                return false;
            }

            // Given object type is derived from the interface type OR equals the interface.
            if (rhv.IsAssignableFrom(lhv) || rhv.Equals(lhv))
            {
                return true;
            }

            return false;
        }

        internal static bool IsOfType(IMetaObject metaObject, Type type)
        {
            // A null metaObject or null Object turns into a null type here, which the Type
            // overload maps to false.
            return IsOfType(metaObject?.Object?.GetType(), type);
        }

        internal static bool IsAlarmConfiguration(IMetaObject metaObject)
        {
            return IsOfType(metaObject, typeof(IAlarmConfigurationObject));
        }

        internal static bool IsAlarmGroup(IMetaObject metaObject)
        {
            return IsOfType(metaObject, typeof(IAlarmGroupObject));
        }

        internal static bool IsAlarmGroup(int projectHandle, Guid objectGuid, IObjectManager8 ObjectMgr)
        {
            bool isAlarmGroup = false;

            // Existence is checked first, so an unknown guid yields false without calling
            // GetObjectToRead.
            if (ObjectMgr.ExistsObject(projectHandle, objectGuid))
            {
                IMetaObject metaObject = ObjectMgr.GetObjectToRead(projectHandle, objectGuid);
                isAlarmGroup = metaObject != null && IsOfType(metaObject, typeof(IAlarmGroupObject));
            }

            return isAlarmGroup;
        }

        internal static bool IsAlarmGroup(Guid objectGuid, IEngine9 Engine, IObjectManager8 ObjectMgr)
        {
            // A null anywhere along the chain (no engine, no project collection, no primary
            // project) leaves projectHandle without a value.
            int? projectHandle = Engine?.Projects?.PrimaryProject?.Handle;
            if (!projectHandle.HasValue)
            {
                // Unlike GetObjectName, a missing primary project is treated as an error here
                // rather than a negative result.
                throw new InvalidOperationException("No primary project loaded.");
            }

            return IsAlarmGroup(projectHandle.Value, objectGuid, ObjectMgr);
        }

        internal static string GetObjectName(Guid objectGuid, IEngine9 Engine, IObjectManager8 ObjectMgr)
        {
            // The guid string is the default name. It is kept when there is no primary project,
            // the object does not exist, or the read returns null.
            string objectName = objectGuid.ToString();
            int? projectHandle = Engine?.Projects?.PrimaryProject?.Handle;
            if (projectHandle.HasValue && ObjectMgr.ExistsObject(projectHandle.Value, objectGuid))
            {
                var metaObj = ObjectMgr.GetObjectToRead(projectHandle.Value, objectGuid);
                if (metaObj != null)
                {
                    objectName = metaObj.Name;
                }
            }

            return objectName;
        }

        internal static Guid GetAlarmManagerGuid(IAlarmGroupObject alarmGroupObject, IObjectManager objectMgr)
        {
            // A null group or a null MetaObject passes nulls to the overload, which then returns
            // Guid.Empty.
            return GetAlarmManagerGuid(alarmGroupObject?.MetaObject?.ProjectHandle, alarmGroupObject?.MetaObject?.ObjectGuid, objectMgr);
        }

        internal static Guid GetAlarmManagerGuid(int? projectHandle, Guid? objectGuid, IObjectManager objectMgr)
        {
            Guid retValue = Guid.Empty;

            if (projectHandle.HasValue && objectGuid.HasValue)
            {
                IMetaObject metaObject = null;
                if (objectMgr.ExistsObject(projectHandle.Value, objectGuid.Value))
                {
                    metaObject = objectMgr.GetObjectToRead(projectHandle.Value, objectGuid.Value);
                }

                // The walk reads the parent before testing, so the starting object itself is never
                // checked, and the nearest alarm-configuration ancestor wins. It stops on a match
                // or when a read returns null.
                while (metaObject != null)
                {
                    metaObject = objectMgr.GetObjectToRead(projectHandle.Value, metaObject.ParentObjectGuid);
                    if (IsAlarmConfiguration(metaObject))
                    {
                        retValue = metaObject.ObjectGuid;
                        break;
                    }
                }
            }

            // Guid.Empty means the inputs were missing or no ancestor was an alarm configuration.
            return retValue;
        }
    }
}
