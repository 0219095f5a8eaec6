/*
 * Checks the helpers that write amounts, dates and spans of time in Spanish words, Nvl's null
 * default, and data-annotation validation on an Oposicion.
 */
using Odin.Core.Entities;
using Odin.Core.Exceptions;
using Odin.Core.Metodos;
using Xunit;

namespace Tests;

public class MetodosGeneralesTests
{
    /// <summary>
    /// 21 alone is "veintiuno", but it shortens to "veintiún" before "mil", as "ciento un" and "un
    /// millón" do. Cents are written as "con NN/100", and 1000.125 is expected to round up to 13
    /// cents rather than down to 12.
    /// </summary>
    [Theory]
    [InlineData("0", "cero")]
    [InlineData("7", "siete")]
    [InlineData("16", "dieciséis")]
    [InlineData("21", "veintiuno")]
    [InlineData("35", "treinta y cinco")]
    [InlineData("100", "cien")]
    [InlineData("101", "ciento uno")]
    [InlineData("555", "quinientos cincuenta y cinco")]
    [InlineData("1000", "mil")]
    [InlineData("2026", "dos mil veintiséis")]
    [InlineData("21000", "veintiún mil")]
    [InlineData("101000", "ciento un mil")]
    [InlineData("1000000", "un millón")]
    [InlineData("2500001", "dos millones quinientos mil uno")]
    [InlineData("10500.50", "diez mil quinientos con 50/100")]
    [InlineData("1000.125", "mil con 13/100")]
    public void Convertir_WritesTheAmountInWords(string monto, string texto)
    {
        Assert.Equal(texto, decimal.Parse(monto, System.Globalization.CultureInfo.InvariantCulture).Convertir());
    }

    /// <summary>
    /// Day 1 takes the singular "día". Days 21 and 31 take the shortened "veintiún" and "treinta y
    /// un" before "días".
    /// </summary>
    [Theory]
    [InlineData(2026, 3, 15, "quince (15) días del mes de marzo del año dos mil veintiséis (2026)")]
    [InlineData(2031, 12, 1, "un (1) día del mes de diciembre del año dos mil treinta y uno (2031)")]
    [InlineData(2026, 5, 21, "veintiún (21) días del mes de mayo del año dos mil veintiséis (2026)")]
    [InlineData(2031, 1, 31, "treinta y un (31) días del mes de enero del año dos mil treinta y uno (2031)")]
    public void FechaEnLetras_WritesDayMonthAndYear(int anio, int mes, int dia, string texto)
    {
        Assert.Equal(texto, new DateTime(anio, mes, dia).FechaEnLetras());
    }

    /// <summary>
    /// Parts that are zero are left out, and a list of three parts joins with a comma and then "y".
    /// An empty span still reads "cero (0) días". From 31 January to 5 March counts as one month
    /// and five days across February.
    /// </summary>
    [Theory]
    [InlineData("2026-01-15", "2027-07-15", "un (1) año y seis (6) meses")]
    [InlineData("2026-01-31", "2026-03-05", "un (1) mes y cinco (5) días")]
    [InlineData("2026-01-10", "2028-02-11", "dos (2) años, un (1) mes y un (1) día")]
    [InlineData("2026-01-10", "2026-01-10", "cero (0) días")]
    public void DuracionEnLetras_CountsYearsMonthsAndDays(string inicio, string fin, string texto)
    {
        Assert.Equal(texto, DateTime.Parse(inicio).DuracionEnLetras(DateTime.Parse(fin)));
    }

    [Fact]
    public void Nvl_TakesTheDefaultOnlyForNull()
    {
        // A null value takes the default; a non-null value is returned unchanged.
        Assert.Equal(0m, MetodosGenerales.Nvl((decimal?)null, 0));
        Assert.Equal(25m, MetodosGenerales.Nvl((decimal?)25m, 0));
    }

    [Fact]
    public void ValidateDataAnnotation_ThrowsEveryFailedMessage_AndPassesAValidHold()
    {
        // An empty hold fails all four rules, and every failed message is expected in the one
        // ExceptionOdin message.
        var error = Assert.Throws<ExceptionOdin>(() => MetodosGenerales.ValidateDataAnnotation(new Oposicion()));
        Assert.Contains("Debe seleccionar la entidad.", error.Message);
        Assert.Contains("Debe seleccionar el tipo de notificación.", error.Message);
        Assert.Contains("Debe indicar el detalle de la oposición.", error.Message);
        Assert.Contains("Debe indicar la fecha de la oposición.", error.Message);

        // A fully filled hold must pass without throwing, so the test needs no assertion here.
        MetodosGenerales.ValidateDataAnnotation(new Oposicion
        {
            Identidad = 1, IdTipoNotificacion = 1, Detalle = "ACTO 12-2026", Fecha = DateTime.Today
        });
    }
}
