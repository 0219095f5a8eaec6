/*
 * Helpers every screen uses: the Refit client of an endpoint, a null default, the data annotation
 * check, and the Spanish wording the contract and the hold documents print (amounts, dates and
 * durations in words).
 */
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using Odin.Core.Exceptions;
using Odin.Core.HttpConfig;
using Refit;

namespace Odin.Core.Metodos
{
    public static class MetodosGenerales
    {
        /// <summary>
        /// Indexed by the digit itself. Index 0 is empty, so a zero digit adds no word inside a
        /// compound number.
        /// </summary>
        private static readonly string[] Unidades =
            { "", "uno", "dos", "tres", "cuatro", "cinco", "seis", "siete", "ocho", "nueve" };
        /// <summary>
        /// Indexed by value minus 10. Spanish writes 10 through 29 as single words, so this table
        /// covers that whole range.
        /// </summary>
        private static readonly string[] DiezAVeintinueve =
        {
            "diez", "once", "doce", "trece", "catorce", "quince", "dieciséis", "diecisiete", "dieciocho",
            "diecinueve", "veinte", "veintiuno", "veintidós", "veintitrés", "veinticuatro", "veinticinco",
            "veintiséis", "veintisiete", "veintiocho", "veintinueve"
        };
        /// <summary>
        /// Entries 0 to 2 are empty because values below 30 go through the other two tables; this
        /// one is read only for 30 and above.
        /// </summary>
        private static readonly string[] Decenas =
            { "", "", "", "treinta", "cuarenta", "cincuenta", "sesenta", "setenta", "ochenta", "noventa" };
        /// <summary>
        /// Indexed by the hundreds digit. Index 1 is "ciento" because MenorQueMil returns "cien"
        /// for exactly 100 before reaching this table.
        /// </summary>
        private static readonly string[] Centenas =
        {
            "", "ciento", "doscientos", "trescientos", "cuatrocientos", "quinientos", "seiscientos",
            "setecientos", "ochocientos", "novecientos"
        };
        /// <summary>
        /// Indexed by month minus one.
        /// </summary>
        private static readonly string[] Meses =
        {
            "enero", "febrero", "marzo", "abril", "mayo", "junio", "julio", "agosto", "septiembre",
            "octubre", "noviembre", "diciembre"
        };

        /// <summary>
        /// Each call builds a new Refit client, and all clients use the one HttpClient, so they
        /// share its base address.
        /// </summary>
        public static T StartServiceApi<T>() => RestService.For<T>(OdinHttpContext.OdinHttpConfig);

        /// <summary>
        /// Example: Nvl((int?)null, 0) gives 0, and Nvl((int?)5, 0) gives 5.
        /// </summary>
        public static T Nvl<T>(T? valor, T predeterminado) where T : struct => valor ?? predeterminado;

        /// <summary>Throws ExceptionOdin with the message of every data annotation the object fails.</summary>
        public static void ValidateDataAnnotation(object objeto)
        {
            var resultados = new List<ValidationResult>();
            // The true argument makes Validator check Range and every other attribute, not only
            // Required. All failures are joined one per line, and no title is set on the
            // exception.
            if (!Validator.TryValidateObject(objeto, new ValidationContext(objeto), resultados, true))
                throw new ExceptionOdin(string.Join(Environment.NewLine, resultados.Select(r => r.ErrorMessage)));
        }

        /// <summary>
        /// The items are copied into a new collection, so later changes to the source are not
        /// reflected in it.
        /// </summary>
        public static ObservableCollection<T> ToObservableCollection<T>(this IEnumerable<T> lista) => new ObservableCollection<T>(lista);

        /// <summary>An amount in words; cents follow as "con NN/100".</summary>
        public static string Convertir(this decimal monto)
        {
            // Rounding happens before the split, half away from zero. Abs drops the sign, so a
            // negative amount reads as positive. Example: 1234.565 becomes 1234.57, giving entero
            // 1234 and centavos 57, and the result is "mil doscientos treinta y cuatro con
            // 57/100".
            monto = Math.Abs(Math.Round(monto, 2, MidpointRounding.AwayFromZero));
            long entero = (long)Math.Truncate(monto);
            int centavos = (int)((monto - entero) * 100);
            string texto = EnLetras(entero);
            return centavos > 0 ? $"{texto} con {centavos:00}/100" : texto;
        }

        /// <summary>A date as a legal document writes it: "quince (15) días del mes de marzo del año dos mil veintiséis (2026)".</summary>
        public static string FechaEnLetras(this DateTime fecha)
        {
            // Day 1 is special-cased to the singular. Other days are plural with apocope: 21
            // becomes "veintiún (21) días". Year 2026 reads "dos mil veintiséis".
            string dia = fecha.Day == 1 ? "un (1) día" : $"{Apocopar(EnLetras(fecha.Day))} ({fecha.Day}) días";
            return $"{dia} del mes de {Meses[fecha.Month - 1]} del año {EnLetras(fecha.Year)} ({fecha.Year})";
        }

        /// <summary>The time from one date to another in years, months and days: "un (1) año y seis (6) meses".</summary>
        public static string DuracionEnLetras(this DateTime inicio, DateTime fin)
        {
            // Whole months are counted, less one when the end day falls before the start day.
            // Example: 15 Jan 2025 to 10 Mar 2025 gives 2, then 1; AddMonths(1) is 15 Feb, which
            // leaves 23 days, so the result is "un (1) mes y veintitrés (23) días".
            int meses = (fin.Year - inicio.Year) * 12 + fin.Month - inicio.Month;
            if (fin.Day < inicio.Day)
                meses--;
            int dias = (fin - inicio.AddMonths(meses)).Days;
            var partes = new List<string>();
            AgregarParte(partes, meses / 12, "año", "años");
            AgregarParte(partes, meses % 12, "mes", "meses");
            AgregarParte(partes, dias, "día", "días");
            // Equal dates give no part at all, and this branch names them.
            if (partes.Count == 0)
                return "cero (0) días";
            // Three parts read "a, b y c", two parts "a y b", and one part stands alone.
            return partes.Count == 1 ? partes[0] : string.Join(", ", partes.Take(partes.Count - 1)) + " y " + partes[^1];
        }

        private static void AgregarParte(List<string> partes, int cantidad, string singular, string plural)
        {
            // Zero and negative amounts add no part.
            if (cantidad > 0)
                partes.Add($"{Apocopar(EnLetras(cantidad))} ({cantidad}) {(cantidad == 1 ? singular : plural)}");
        }

        /// <summary>
        /// The number splits into millions, thousands and the rest. Millions recurse, so values
        /// past 999 million still read. "Un millón" and a bare "mil" cover the singulars; 21,000
        /// becomes "veintiún mil" through Apocopar. "Cero" comes out only when the whole number is
        /// 0.
        /// </summary>
        private static string EnLetras(long numero)
        {
            if (numero == 0)
                return "cero";
            var partes = new List<string>();
            long millones = numero / 1_000_000;
            int miles = (int)(numero / 1000 % 1000);
            int resto = (int)(numero % 1000);
            if (millones == 1)
                partes.Add("un millón");
            else if (millones > 1)
                partes.Add(Apocopar(EnLetras(millones)) + " millones");
            if (miles == 1)
                partes.Add("mil");
            else if (miles > 1)
                partes.Add(Apocopar(MenorQueMil(miles)) + " mil");
            if (resto > 0)
                partes.Add(MenorQueMil(resto));
            return string.Join(" ", partes);
        }

        private static string MenorQueMil(int numero)
        {
            // Exactly 100 is "cien"; 101 goes on to read "ciento uno".
            if (numero == 100)
                return "cien";
            int centena = numero / 100, resto = numero % 100;
            string decenas = resto switch
            {
                0 => "",
                < 10 => Unidades[resto],
                < 30 => DiezAVeintinueve[resto - 10],
                _ => Decenas[resto / 10] + (resto % 10 > 0 ? " y " + Unidades[resto % 10] : "")
            };
            // Trim removes the gap when either part is empty: 7 gives " siete" and then "siete",
            // and 300 gives "trescientos ".
            return $"{Centenas[centena]} {decenas}".Trim();
        }

        /// <summary>"uno" before a noun becomes "un" (veintiún mil, un año).</summary>
        private static string Apocopar(string texto) =>
            texto.EndsWith("veintiuno") ? texto[..^"veintiuno".Length] + "veintiún"
            : texto.EndsWith("uno") ? texto[..^1] : texto;
    }
}
