/*
 * Groups the app's enumerations and one mapping helper under a single static class, so values are
 * written as Enum.Personas.Natural and so on. Inside SybeNix.Utilidades the class name hides
 * System.Enum, so code there that needs the framework type must qualify it.
 */
using MaterialDesignThemes.Wpf;
using System;
using System.Security.Policy;

namespace SybeNix.Utilidades
{
    public static class Enum
    {
        public enum Personas
        {
            Natural = 1,
            Juridica = 2,
            Conyuge = 3
        }
        /// <summary>
        /// Starts at 0, unlike the other enums here, so an unset CategoriaCliente field defaults to
        /// BuenPagador.
        /// </summary>
        public enum CategoriaCliente
        {
            BuenPagador = 0,
            MalPagador = 1,

        }
        public enum CategoriaProducto
        {
            Satelite = 1,
            DTV = 2,
            Internet = 3,

        }
        public enum Modulos
        {
            Factura = 1,
            Cotizacion = 2,
        }
        public enum Modalidades
        {
            Mensual = 1,
            Semanal = 2,
            Diario = 3,
            Quincenal = 4
        }
        public enum Forma
        {
            Interes = 1,
            Normal = 2,
            Particular = 3,
            CuotasFijas = 4
        }
        /// <summary>
        /// The Description texts can only be read by getting the DescriptionAttribute through
        /// reflection; ToString still returns the member name, for example RDCiudadano.
        /// </summary>
        public enum EnumNacionalidad
        {
            [System.ComponentModel.Description("RD Ciudadano")]
            RDCiudadano = 1,
            [System.ComponentModel.Description("RD Residente")]
            RDResidente = 2,
            [System.ComponentModel.Description("RD Extranjero")]
            RDExtranjero = 3,
            [System.ComponentModel.Description("RD Representante")]
            RDRepresentante = 4,
            [System.ComponentModel.Description("RD Asociado")]
            RDAsociado = 5,
            [System.ComponentModel.Description("USA Ciudadano")]
            USACiudadano = 6,
            [System.ComponentModel.Description("USA Residente")]
            USAResidente = 7,
            [System.ComponentModel.Description("USA Representante")]
            USARepresentante = 8,
            [System.ComponentModel.Description("USA Asociado")]
            USAAsociado = 9
        }
        /// <summary>
        /// Maps each MsjTypeColor member to the MessageType member of the same name; any other
        /// value, such as an undefined integer cast to the enum, throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public static MessageType ConvertToMessageType(MsjTypeColor color)
        {
            switch (color)
            {

                case MsjTypeColor.Error:
                    return MessageType.Error;
                case MsjTypeColor.Info:
                    return MessageType.Info;
                case MsjTypeColor.Success:
                    return MessageType.Success;
                case MsjTypeColor.Warning:
                    return MessageType.Warning;
                default:
                    throw new ArgumentOutOfRangeException(nameof(color), color, null);
            }
        }
    }
}
