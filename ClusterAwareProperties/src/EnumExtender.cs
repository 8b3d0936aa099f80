using System;
using System.Management;
using System.Linq;

namespace ClusterAwareProperties
{
  /// <summary>
  /// Reading helpers that never throw on a missing or mistyped property and return a default
  /// instead.
  /// </summary>
  public static class EnumExtender
  {
    /// <summary>
    /// Metodo de extensión para obtener un valor de la clase de administración ManagementBaseObject.
    /// </summary>
    /// <typeparam name="T">Tipo de objeto que se obtiene de la propiedad.</typeparam>
    /// <param name="queryObj">Instancia de la clase ManagementBaseObject o que hereda de ella.</param>
    /// <param name="nameProperty">Nombre de la propiedad a extraer.</param>
    /// <returns>Un valor del tipo T.</returns>
    public static T PropertyValue<T>(this ManagementBaseObject queryObj, string nameProperty)
    {
      // Any failure, including a missing property or a type that does not match exactly, yields
      // default(T); a nullable T also turns an absent value into null.
      try { return (T)queryObj[nameProperty]; }
      catch { return default(T); }
    }
    /// <summary>
    /// Metodo de extensión para obtener los valores enumerados de clases de administración ManagementBaseObject.
    /// </summary>
    /// <typeparam name="T">Tipo de objeto que se extrae.</typeparam>
    /// <typeparam name="TU">Enumeración que se obtiene.</typeparam>
    /// <param name="queryObj">Instancia de la clase ManagementBaseObject o que hereda de ella.</param>
    /// <param name="namePropertye">Nombre de la propiedad a extraer.</param>
    /// <param name="defaultvalue">Valor recuperado por defecto en caso de no encontrar una enumeración determinada.</param>
    /// <returns></returns>
    public static TU PropertyEnum<T, TU>(this ManagementBaseObject queryObj, string namePropertye, TU defaultvalue)
    {
      // Returned whenever the property is missing, cannot be cast to T, or matches no enum member.
      TU objenum = defaultvalue;
      try
      {
        T value = (T)queryObj[namePropertye];
        // Text values are compared with the text of each member's value instead of its number.
        if (typeof(T).Equals(typeof(string)))
        {
          var fields = typeof(TU).GetFields(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.GetField);
          // The first member whose value text matches wins, so with duplicate values the earlier
          // declared member is returned.
          foreach (var field in fields.Where(field => value.ToString() == field.GetValue(null).ToString()))
          {
            objenum = (TU)field.GetValue(null);
            break;
          }
        }
        else
        {
          var fields = typeof(TU).GetFields(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.GetField);
          // Each enum value is cast to Int32, so this only matches enums whose underlying type is
          // int; otherwise the cast throws and the default is returned.
          foreach (var field in fields.Where(field => value.ToString() == ((Int32)field.GetValue(null)).ToString()))
          {
            objenum = (TU)field.GetValue(null);
            break;
          }
        }

        return objenum;
      }
      catch { return objenum; }
    }
    /// <summary>
    /// Metodo de extensión para obtener una matriz de valores enumerados de clases de administración ManagementBaseObject.
    /// </summary>
    /// <typeparam name="T">Tipo de objeto que se extrae.</typeparam>
    /// <typeparam name="TU">Enumeración que se obtiene.</typeparam>
    /// <param name="queryObj">Instancia de la clase ManagementBaseObject o que hereda de ella.</param>
    /// <param name="namePropertye">Nombre de la propiedad a extraer.</param>
    /// <returns>Un arreglo / vector con las enumeraciones encontradas.</returns>
    public static TU[] PropertyArrayEnum<T, TU>(this ManagementObject queryObj, string namePropertye)
    {
      var list = new System.Collections.Generic.List<TU>();

      //Si el objeto es nulo no realiza ninguna acción.
      try
      {
        // Any failure, including a null property, drops the whole list and returns null rather
        // than a partial array.
        var value = (System.Collections.Generic.IEnumerable<T>)queryObj[namePropertye];
        foreach (var item in value)
        {
          var fields = typeof(TU).GetFields(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.GetField);
          // Items that match no member are skipped, so the result may be shorter than the source
          // array.
          foreach (var field in fields.Where(field => item.ToString() == ((Int32)field.GetValue(null)).ToString()))
          {
            list.Add((TU)field.GetValue(null));
            break;
          }
        }
        return list.ToArray();
      }
      catch { }

      return null;
    }
  }
}
