using Odin.Core.Dtos;
using Odin.Core.Entities;
using Odin.Core.Filters;
using Xunit;

namespace Tests;

/// <summary>Collections jobs through IPrestamoEndPonit against the API stand-in.</summary>
public class CobroApiTests
{
    [Fact]
    public async Task PendingAndOverdueInstallments_OfActiveLoans()
    {
        var prestamos = await Api.Prestamos();
        var cliente = await Api.NuevoCliente();
        // Due two months ago, last month, this month, ... : two overdue, one this month.
        var atrasado = (await prestamos.CreatePrestamo(Api.Prestamo(cliente, 3000m, 0.1m, 6, DateTime.Today.AddMonths(-2)))).Data;
        // This loan's first installment falls next month, so by today none of its installments is
        // overdue or due this month; it adds no row to any list below.
        var alDia = (await prestamos.CreatePrestamo(Api.Prestamo(cliente, 3000m, 0.1m, 6, DateTime.Today.AddMonths(1)))).Data;
        // The test expects this 100 to show up as the amount paid on installment 1 of the overdue
        // loan (see MontoPagado below).
        await prestamos.ProcesarPago(new PagoDto { EncPrestamo = atrasado, Pago = new Pago { Monto = 100m, IdTipoPago = 1 } });

        // Worked numbers from Api.Prestamo with 3000 at 0.1 over 6: the interest is 300 a month,
        // the capital share is 500 and each installment is 800.
        var vencidas = (await prestamos.GetCuotasACobrar(new CuotaACobrarFilter { EnAtraso = true, Fecha = DateTime.Today })).Data
            .Where(c => c.NombreCliente == cliente.NombreCompleto).ToList();
        // Installments 1 and 2 fell two months and one month ago. Installment 3 falls today, so it
        // counts as due this month, not as overdue.
        Assert.Equal(new[] { 1, 2 }, vencidas.Select(c => c.CuotaNo));
        Assert.All(vencidas, c => Assert.Equal($"P-{atrasado.IdPrestamo}", c.PrestamoNo));
        Assert.Equal(100m, vencidas[0].MontoPagado);
        Assert.Equal(cliente.Celular, vencidas[0].Telefono);

        var delMes = (await prestamos.GetCuotasACobrar(new CuotaACobrarFilter { EnAtraso = false, Fecha = DateTime.Today, IdTipoPrestamo = 1 })).Data
            .Where(c => c.NombreCliente == cliente.NombreCompleto).ToList();
        // Single also checks that the loan starting next month adds nothing for the current month.
        Assert.Equal(3, Assert.Single(delMes).CuotaNo);
        // "TODAS" in the collections report: overdue and this month's together.
        Assert.Equal(new[] { 1, 2, 3 }, (await prestamos.GetCuotasACobrar(new CuotaACobrarFilter { EnAtraso = null, Fecha = DateTime.Today })).Data
            .Where(c => c.NombreCliente == cliente.NombreCompleto).Select(c => c.CuotaNo));
        // Api.Prestamo gives each loan type 1 by default, so filtering on type 2 must leave this
        // client out.
        Assert.DoesNotContain((await prestamos.GetCuotasACobrar(new CuotaACobrarFilter { EnAtraso = true, Fecha = DateTime.Today, IdTipoPrestamo = 2 })).Data,
            c => c.NombreCliente == cliente.NombreCompleto);

        // Once the loan is cancelled, its unpaid overdue installments must no longer be offered
        // for collection.
        await prestamos.AnularPrestamo(atrasado);
        Assert.DoesNotContain((await prestamos.GetCuotasACobrar(new CuotaACobrarFilter { EnAtraso = true, Fecha = DateTime.Today })).Data,
            c => c.NombreCliente == cliente.NombreCompleto);
        Assert.NotNull(alDia);
    }

    [Fact]
    public async Task RecordContact_ThenFindItByLoanAndDate()
    {
        var prestamos = await Api.Prestamos();
        // 1000 at 0.1 over 2 gives 100 interest plus 500 capital, an 800 installment. The 600
        // commitment below is therefore a part payment.
        var prestamo = (await prestamos.CreatePrestamo(Api.Prestamo(await Api.NuevoCliente(), 1000m, 0.1m, 2, DateTime.Today))).Data;

        await prestamos.RegistrarGestionCobro(new GestionCobroCreateDto
        {
            IdPrestamo = prestamo.IdPrestamo, Letra = prestamo.Letra, IdCuota = 1, FechaCompromisoPago = DateTime.Today.AddDays(3),
            MontoCompromiso = 600m, UsuarioRegistro = "admin", CanalContacto = "LLAMADA", Resultado = "COMPROMISO"
        });

        var filtro = new GestionCobroFilter
        {
            IdPrestamo = prestamo.IdPrestamo, Letra = prestamo.Letra, Desde = DateTime.Today.AddMonths(-1), Hasta = DateTime.Today, SoloActivos = true
        };
        var gestion = Assert.Single((await prestamos.GetGestionesCobro(filtro)).Data);
        Assert.Equal("COMPROMISO", gestion.Resultado);
        Assert.Equal(600m, gestion.MontoCompromiso);
        // The DTO carries no person id, so this checks that the stored record takes it from the
        // loan.
        Assert.Equal(prestamo.IdPersona, gestion.IdPersona);

        // The only record is on installment 1, so asking for installment 2 must find nothing.
        filtro.IdCuota = 2;
        Assert.Empty((await prestamos.GetGestionesCobro(filtro)).Data);
        filtro.IdCuota = null;
        // The record is expected to be dated today, so a window that ends yesterday must leave it
        // out.
        filtro.Hasta = DateTime.Today.AddDays(-1);
        Assert.Empty((await prestamos.GetGestionesCobro(filtro)).Data);
    }

    [Fact]
    public async Task WhatsApp_QueuesAnElevenDigitNumber_AndRefusesOthers()
    {
        var prestamos = await Api.Prestamos();

        var enviado = (await prestamos.EnviarWhatsApp(new WhatsAppSendRequest { NumeroCliente = "18295550101", Mensaje = "Hola" })).Data;
        Assert.True(enviado.Success);
        Assert.Contains("18295550101", enviado.Detail);

        // Only ten digits, with no leading country digit, so the number must be refused.
        var corto = (await prestamos.EnviarWhatsApp(new WhatsAppSendRequest { NumeroCliente = "8295550101", Mensaje = "Hola" })).Data;
        Assert.False(corto.Success);
        Assert.NotNull(corto.Error);
        // A message that is only whitespace is refused even when the number is valid.
        Assert.False((await prestamos.EnviarWhatsApp(new WhatsAppSendRequest { NumeroCliente = "18295550101", Mensaje = " " })).Data.Success);
    }
}
