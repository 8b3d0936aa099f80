using System;
using System.Management;

namespace ClusterAwareProperties
{
  /// <summary>
  /// Clase que gestiona la estructura de integración con los eventos del Cluster de
  /// cambio de estado.
  /// </summary>
  public class EventResourceStateChangePropety
  {
    /// <summary>
    /// Parameterless constructor is private so every instance is built from a management object; it
    /// only seeds the defaults.
    /// </summary>
    private EventResourceStateChangePropety()
    {
      // Starts as Unknown so that, if the conversion cannot resolve the object type,
      // EventDescriptionNewState falls back to "Unknown".
      EventObjectType = ObjectTypeEvent.Unknown;
    }

    /// <summary>
    /// Constructor de la clase.
    /// </summary>
    /// <param name="queryobj">Objeto que administra la información del evento.</param>
    public EventResourceStateChangePropety(ManagementBaseObject queryobj)
      : this()
    {
      // Runs after this() so the converter overwrites the Unknown default instead of being
      // overwritten by it.
      EventResourceStateChangeTranslate.Convert(this, queryobj);
    }

    /// <summary>
    /// Obtiene la fecha y hora del evento.
    /// </summary>
    public DateTime? TimeCreated { get; internal set; }

    /// <summary>
    /// Obtiene espacio de seguridad del evento.
    /// </summary>
    public UInt16[] SecurityDescriptor { get; internal set; }

    /// <summary>
    /// Obtiene el código mayor de notificación
    /// </summary>
    public UInt32 EventTypeMajor { get; internal set; }
    /// <summary>
    /// Obtiene el código menor de la notificación
    /// </summary>
    public UInt32 EventTypeMinor { get; internal set; }

    /// <summary>
    /// Obtiene el nombre de objeto cambio estado.
    /// </summary>
    public string EventObjectName { get; internal set; }

    /// <summary>
    /// Obtiene el tipo del objeto.
    /// </summary>
    public ObjectTypeEvent EventObjectType { get; internal set; }
    /// <summary>
    /// Auxiliar obtiene el nombre del tipo del objeto.
    /// </summary>
    public string EventObjectPath { get; internal set; }

    /// <summary>
    /// Obtiene el nuevo estado del objeto.
    /// </summary>
    public UInt32 EventNewState { get; internal set; }
    /// <summary>
    /// Auxiliar nombre del nuevo estado del objeto.
    /// </summary>
    public string EventDescriptionNewState
    {
      get
      {
        // The same numeric state means different things per object type, so the enum used to name
        // it is picked from EventObjectType.
        switch (EventObjectType)
        {
          case ObjectTypeEvent.Node:
            // Enum.GetName returns null when the number has no member in the chosen enum, so
            // callers can see null here as well as "Unknown".
            return Enum.GetName(typeof(NodeState), EventNewState);

          case ObjectTypeEvent.Group:
            return Enum.GetName(typeof(StateGroupResources), EventNewState);

          case ObjectTypeEvent.Resources:
            return Enum.GetName(typeof(StateResources), EventNewState);

          case ObjectTypeEvent.Network:
            return Enum.GetName(typeof(StateNetwork), EventNewState);

          case ObjectTypeEvent.NetworkInterface:
            return Enum.GetName(typeof(StateNetworkInterface), EventNewState);

          // Covers Unknown and any object type without a state enum listed above.
          default:
            return "Unknown";
        }
      }
    }

    /// <summary>
    /// Obtiene el nombre del nodo que produce la notificación.
    /// </summary>
    public string EventNode { get; internal set; }

    /// <summary>
    /// Obtiene el nombre del grupo que produce la notificación.
    /// </summary>
    public string EventGroup { get; internal set; }
  }
}
