/*
 * Defines the shape of an objection row and a repository that returns generated sample rows rather
 * than stored data.
 */
using System;
using System.Collections.Generic;

namespace SybeNix
{
   
    /// <summary>
    /// A flat row that carries both the ids and the display names of the entity and the
    /// notification type.
    /// </summary>
    public class OposicionN
    {
        public string Nombre { get; set; }
        public string Entidad { get; set; }
        public string TipoNotificacion { get; set; }
        public int Id { get; set; }
        public int IdPersona { get; set; }
        public int IdEntidad { get; set; }
        public int IdTipoNotificacion { get; set; }
        public DateTime FechaRegistro { get; set; }
    }

    public class OposicionRepository
    {
        public List<OposicionN> ObtenerOposiciones()
        {
            List<OposicionN> oposicion = new List<OposicionN>();
            // The bound is inclusive, so the loop yields 191 rows, all with Id 1 and the same
            // names and ids.
            for (int i = 0; i <= 190; i++)
            {
                // Each row reads DateTime.Now separately, so FechaRegistro can differ slightly
                // between rows.
                oposicion.Add(new OposicionN
                    {
                        Nombre = "Juan Pérez", // Ejemplo de un valor predeterminado para Nombre
                        Entidad = "Entidad A", // Ejemplo de un valor para Entidad
                        TipoNotificacion = "Email",
                        Id = 1, // Valores de ejemplo
                        IdPersona = 101,
                        IdEntidad = 201,
                        IdTipoNotificacion = 301,
                        FechaRegistro = DateTime.Now
                    
                });
            }
            return oposicion;
        }
    }
}
