/*
 * Covers loans and payments from start to finish. It creates loans with their schedules, reads
 * them back by number and letter, applies payments to the oldest installments first, and voids
 * payments and whole loans. Loans are made through Api.Prestamo for a fresh client from
 * Api.NuevoCliente(). Refused operations show up as a Refit ApiException.
 */
using Odin.Core.Dtos;
using Odin.Core.Entities;
using Odin.Core.Filters;
using Refit;
using Xunit;

namespace Tests;

/// <summary>Loan and payment jobs through IPrestamoEndPonit against the API stand-in.</summary>
public class PrestamoApiTests
{
    /// <summary>
    /// Creates a loan of 10,000 at 5% over 10 installments, then reads it back by number and
    /// letter, so tests get the fully loaded loan, with its person and schedule, as stored.
    /// </summary>
    private static async Task<EncPrestamo> PrestamoGuardado(Persona cliente)
    {
        var prestamos = await Api.Prestamos();
        var creado = (await prestamos.CreatePrestamo(Api.Prestamo(cliente, 10000m, 0.05m, 10, DateTime.Today.AddMonths(1)))).Data;
        return (await prestamos.GetPrestamos(new PrestamoFilter { IdPrestamo = creado.IdPrestamo.ToString(), Letra = creado.Letra })).Data.Single();
    }

    [Fact]
    public async Task CreateLoan_NumbersItAcrossLetters_AndReadsItBackWithClientTypeAndSchedule()
    {
        var prestamos = await Api.Prestamos();
        var cliente = await Api.NuevoCliente();

        // The default loan type is numbered under the letter "P".
        var primero = (await prestamos.CreatePrestamo(Api.Prestamo(cliente, 10000m, 0.05m, 10, DateTime.Today))).Data;
        var segundo = (await prestamos.CreatePrestamo(Api.Prestamo(cliente, 5000m, 0.05m, 5, DateTime.Today))).Data;

        Assert.Equal("P", primero.Letra);
        Assert.NotNull(primero.Fecha);
        // The second loan gets a higher number, even though numbering is shared across letters.
        Assert.True(segundo.IdPrestamo > primero.IdPrestamo);
        var leido = (await prestamos.GetPrestamos(new PrestamoFilter { IdPrestamo = primero.IdPrestamo.ToString(), Letra = "P" })).Data.Single();
        Assert.Equal(cliente.NombreCompleto, leido.Persona.NombreCompleto);
        Assert.Equal("PRESTAMO PERSONAL", leido.TipoPrestamo.Descripcion);
        Assert.Equal(10, leido.DetPrestamo.Count);
        // 10,000 over 10 installments at 5% is 1,000 of principal plus 500 of interest each, which
        // gives the 1,500 every installment must have.
        Assert.All(leido.DetPrestamo, c => Assert.Equal(1500m, c.Cuota));

        // Estado is passed as the text "True". With the client id, it selects both active loans of
        // this client.
        var delCliente = (await prestamos.GetPrestamos(new PrestamoFilter { IdPersona = cliente.Idpersona.ToString(), Estado = "True" })).Data;
        Assert.Equal(2, delCliente.Count);
    }

    [Fact]
    public async Task LoanPayments_AreFoundByTheLoanNumberAlone_WhateverTheLetter()
    {
        var prestamos = await Api.Prestamos();
        var cliente = await Api.NuevoCliente();
        var personal = (await prestamos.CreatePrestamo(Api.Prestamo(cliente, 1000m, 0.1m, 2, DateTime.Today))).Data;
        // Loan type 3 is numbered under the letter "D", yet it still gets a number above the "P"
        // loan made just before.
        var navideno = (await prestamos.CreatePrestamo(Api.Prestamo(cliente, 1000m, 0.1m, 2, DateTime.Today, idTipo: 3))).Data;
        await prestamos.ProcesarPago(new PagoDto { EncPrestamo = personal, Pago = new Pago { Monto = 100m, IdTipoPago = 1 } });
        await prestamos.ProcesarPago(new PagoDto { EncPrestamo = navideno, Pago = new Pago { Monto = 200m, IdTipoPago = 1 } });

        Assert.Equal("D", navideno.Letra);
        Assert.True(navideno.IdPrestamo > personal.IdPrestamo);
        // As MantPagoViewModel.GetDatos asks for a loan's payments ("Ver pagos"): by its number.
        var pagos = (await prestamos.GetPAgos(new PagoFilter { AplicarFiltro = true, IdPrestamo = navideno.IdPrestamo.ToString() })).Data;
        Assert.Equal(200m, Assert.Single(pagos).Monto);
    }

    [Fact]
    public async Task Pay_TheInstallmentShownToTheCent_SettlesIt()
    {
        var prestamos = await Api.Prestamos();
        // 25,000 at 3% over 12: installments of 2,833.3333... as the program sends them.
        var prestamo = (await prestamos.CreatePrestamo(Api.Prestamo(await Api.NuevoCliente(), 25000m, 0.03m, 12, DateTime.Today))).Data;

        // 25,000 over 12 is 2,083.33 of principal plus 750 of interest, which is 2,833.33. Paying
        // the rounded amount must mark the installment paid despite the leftover fraction of a
        // cent.
        var respuesta = (await prestamos.ProcesarPago(new PagoDto { EncPrestamo = prestamo, Pago = new Pago { Monto = 2833.33m, IdTipoPago = 1 } })).Data;

        Assert.True(respuesta.DetPrestamos[0].Pagada);
        // Nothing may spill over into the second installment.
        Assert.Equal(0m, respuesta.DetPrestamos[1].MontoPago);
    }

    [Fact]
    public async Task CreateLoan_RefusesOneWithNoSchedule()
    {
        var prestamos = await Api.Prestamos();
        var cliente = await Api.NuevoCliente();
        var sinCuotas = Api.Prestamo(cliente, 10000m, 0.05m, 10, DateTime.Today);
        sinCuotas.DetPrestamo.Clear();

        var error = await Assert.ThrowsAsync<ApiException>(() => prestamos.CreatePrestamo(sinCuotas));
        Assert.Equal(400, (int)error.StatusCode);
    }

    [Fact]
    public async Task PayThenVoidPayment_AppliesOldestFirst_AndTakesItBack()
    {
        var prestamos = await Api.Prestamos();
        var prestamo = await PrestamoGuardado(await Api.NuevoCliente());

        var respuesta = (await prestamos.ProcesarPago(new PagoDto
        {
            EncPrestamo = prestamo, TipoPago = new TipoPago { IdTipoPago = 1 },
            Pago = new Pago { Monto = 2000m, Usuario = "admin" }, NotaPago = "abono"
        })).Data;

        // With 1,500 installments, 2,000 pays off installment 1 and leaves 500 on installment 2,
        // which stays unpaid.
        Assert.True(respuesta.DetPrestamos[0].Pagada);
        Assert.Equal(500m, respuesta.DetPrestamos[1].MontoPago);
        Assert.False(respuesta.DetPrestamos[1].Pagada);
        Assert.NotNull(respuesta.EncPrestamo.Persona.Cedula);
        var pago = respuesta.Pagos.First();
        Assert.Equal(2000m, pago.Monto);
        // The payment points to installment 1, the first one it touched.
        Assert.Equal(1, pago.IdCuota);

        // As AnularPagoViewModel reads it back before voiding.
        var leido = (await prestamos.GetPAgos(new PagoFilter { AplicarFiltro = true, IdPago = pago.IdPago.ToString() })).Data.Single();
        Assert.True(leido.Estado);
        Assert.True(leido.EncPrestamo.Estado);
        // A search by installment 2 still finds the same payment, because part of it went to that
        // installment.
        Assert.Single((await prestamos.GetPAgos(new PagoFilter { AplicarFiltro = true, IdPrestamo = prestamo.IdPrestamo.ToString(), IdCuota = "2" })).Data,
            p => p.IdPago == pago.IdPago);

        pago.ConceptoAnulo = "ERROR DE DIGITACION";
        // Voiding needs a reason in ConceptoAnulo. It must undo every amount the payment applied.
        await prestamos.AnulaPago(pago);

        var despues = (await prestamos.GetPrestamos(new PrestamoFilter { IdPrestamo = prestamo.IdPrestamo.ToString(), Letra = prestamo.Letra })).Data.Single();
        Assert.All(despues.DetPrestamo, c => Assert.Equal(0m, c.MontoPago));
        Assert.False((await prestamos.GetPagoPrestamo(prestamo)).Data.Single().Estado);
        // A payment that has already been voided cannot be voided again.
        await Assert.ThrowsAsync<ApiException>(() => prestamos.AnulaPago(pago));
    }

    [Fact]
    public async Task Pay_RefusesZero_AndConcludesTheLoanWhenAllIsPaid_GivingTheChange()
    {
        var prestamos = await Api.Prestamos();
        var prestamo = await PrestamoGuardado(await Api.NuevoCliente());
        PagoDto Pago(decimal monto) => new() { EncPrestamo = prestamo, TipoPago = new TipoPago { IdTipoPago = 1 }, Pago = new Pago { Monto = monto } };

        // A payment of zero is refused with 400.
        Assert.Equal(400, (int)(await Assert.ThrowsAsync<ApiException>(() => prestamos.ProcesarPago(Pago(0)))).StatusCode);

        // The schedule totals 10 × 1,500 = 15,000. Paying 15,200 settles everything and returns
        // 200 as change.
        var respuesta = (await prestamos.ProcesarPago(Pago(15200m))).Data;
        Assert.Equal(200m, respuesta.Pagos[0].Devuelta);
        var saldado = respuesta.EncPrestamo;
        Assert.NotNull(saldado.FechaConclusion);
        // A concluded loan is no longer listed among the client's active loans.
        Assert.Empty((await prestamos.GetPrestamosActivos(saldado.Persona)).Data);
        // Any further payment on the concluded loan is refused, even 1.
        await Assert.ThrowsAsync<ApiException>(() => prestamos.ProcesarPago(Pago(1)));
    }

    [Fact]
    public async Task VoidLoan_MarksItWithItsReason_AndVoidsItsActivePayments()
    {
        var prestamos = await Api.Prestamos();
        var prestamo = await PrestamoGuardado(await Api.NuevoCliente());
        // One 1,500 payment exactly covers the first installment, which then must go back to
        // unpaid when the loan is voided.
        await prestamos.ProcesarPago(new PagoDto { EncPrestamo = prestamo, Pago = new Pago { Monto = 1500m, IdTipoPago = 1 } });

        prestamo.ConceptoAnulo = "OTRO";
        prestamo.TextoAnulo = "Cliente desistió";
        // Voiding a loan takes both a reason and a free-text note, and the note is stored.
        Assert.Equal("SUCCESS", (await prestamos.AnularPrestamo(prestamo)).Status);

        var anulado = (await prestamos.GetPrestamos(new PrestamoFilter { IdPrestamo = prestamo.IdPrestamo.ToString(), Letra = prestamo.Letra })).Data.Single();
        Assert.False(anulado.Estado);
        Assert.Equal("Cliente desistió", anulado.TextoAnulo);
        // Every payment on the voided loan must be inactive as well.
        Assert.All((await prestamos.GetPagoPrestamo(prestamo)).Data, p => Assert.False(p.Estado));
        Assert.All(anulado.DetPrestamo, c => Assert.False(c.Pagada));
        // A loan that has already been voided cannot be voided again.
        await Assert.ThrowsAsync<ApiException>(() => prestamos.AnularPrestamo(prestamo));
    }
}
