/*
 * Stand-in for the maker's API server: the data it keeps in memory and the work each call does
 * on it. Catalogs, users, the MINERD payroll and the starting records come from datos.json.
 */
using System.Text.Json;
using Odin.Core.dto_s;
using Odin.Core.Dtos;
using Odin.Core.Entities;
using Odin.Core.Filters;
using Odin.Core.Response;

namespace OdinApi
{
    /// <summary>A person on the MINERD payroll, with the bank account the salary goes to.</summary>
    public class NominaMinerd
    {
        public string Cedula { get; set; }
        public string Nombre { get; set; }
        public string Apellidos { get; set; }
        public string Cuenta { get; set; }
    }

    /// <summary>What datos.json holds, and what the store keeps.</summary>
    public class Datos
    {
        public List<UserLogin> Usuarios { get; set; } = new();
        public List<NominaMinerd> NominaMinerd { get; set; } = new();
        public List<LugarTrabajo> LugaresTrabajo { get; set; } = new();
        public List<Ocupacion> Ocupaciones { get; set; } = new();
        public List<Provincia> Provincias { get; set; } = new();
        public List<Referencia> Referencias { get; set; } = new();
        public List<TipoPrestamo> TiposPrestamo { get; set; } = new();
        public List<TipoPago> TiposPago { get; set; } = new();
        public List<Concepto> ConceptosAnulacion { get; set; } = new();
        public List<DatoLegal> DatosLegales { get; set; } = new();
        public List<Entidad> Entidades { get; set; } = new();
        public List<TipoNotificacion> TiposNotificacion { get; set; } = new();
        public List<Persona> Personas { get; set; } = new();
        public List<CuentaBanco> Cuentas { get; set; } = new();
        public List<EncPrestamo> Prestamos { get; set; } = new();
        public List<Pago> Pagos { get; set; } = new();
        public List<Oposicion> Oposiciones { get; set; } = new();
        public List<GestionCobroDto> Gestiones { get; set; } = new();
        public List<WhatsAppSendRequest> Salida { get; set; } = new();
    }

    public class Almacen
    {
        private static readonly JsonSerializerOptions Json = new(JsonSerializerDefaults.Web);

        public Datos Datos { get; private set; }

        /// <summary>What each payment took off each installment: IdPago to (IdCuota, monto).</summary>
        private readonly Dictionary<int, List<(int IdCuota, decimal Monto)>> _aplicaciones = new();

        public static Almacen Cargar(string ruta) =>
            new Almacen { Datos = JsonSerializer.Deserialize<Datos>(File.ReadAllText(ruta), Json) };

        private static FalloApi NoExiste(string titulo, string mensaje) => new FalloApi(404, titulo, mensaje);

        private static FalloApi Invalido(string titulo, string mensaje) => new FalloApi(400, titulo, mensaje);

        /// <summary>A text filter narrows unless it is null, empty or the "any" id 0.</summary>
        private static bool Coincide(string filtro, int valor) =>
            string.IsNullOrEmpty(filtro) || filtro == "0" || filtro == valor.ToString();

        private static DateTime Dia(DateTime fecha) => (fecha.Kind == DateTimeKind.Utc ? fecha.ToLocalTime() : fecha).Date;

        private static string Digitos(string texto) => new string((texto ?? "").Where(char.IsDigit).ToArray());

        #region Sign-in and persons

        public UserLogin Login(UserLogin usuario)
        {
            var encontrado = Datos.Usuarios.FirstOrDefault(u =>
                string.Equals(u.CodUsuario, usuario.CodUsuario, StringComparison.OrdinalIgnoreCase) && u.Password == usuario.Password);
            if (encontrado == null)
                throw new FalloApi(401, "Inicio de sesión", "Usuario o contraseña incorrectos.");
            return new UserLogin { CodUsuario = encontrado.CodUsuario, Nombre = encontrado.Nombre };
        }

        private Persona Completar(Persona persona)
        {
            persona.PLugarTrabajo = Datos.LugaresTrabajo.FirstOrDefault(l => l.IdLugar == persona.LugarTrabajo);
            persona.POcupacion = Datos.Ocupaciones.FirstOrDefault(o => o.IdOcupacion == persona.Ocupacion);
            persona.PProvincia = Datos.Provincias.FirstOrDefault(p => p.IdProvincia == persona.Provincia);
            persona.Referencia = Datos.Referencias.FirstOrDefault(r => r.IdReferencia == persona.ReferidoPor);
            return persona;
        }

        private Persona PersonaPorId(int idPersona) =>
            Datos.Personas.FirstOrDefault(p => p.Idpersona == idPersona)
            ?? throw NoExiste("Personas", $"No existe la persona {idPersona}.");

        /// <summary>Inserts a new person with the accounts sent along, or updates one (Idpersona above 0).</summary>
        public RespuestaPeticion GuardarPersona(Persona persona)
        {
            var cuentas = persona.CuentaBancos;
            persona.CuentaBancos = null;
            if (persona.Idpersona > 0)
            {
                Datos.Personas[Datos.Personas.IndexOf(PersonaPorId(persona.Idpersona))] = persona;
                return new RespuestaPeticion { EstadoPeticion = true, Mensaje = "Persona actualizada." };
            }
            persona.Idpersona = Datos.Personas.Select(p => p.Idpersona).DefaultIfEmpty().Max() + 1;
            Datos.Personas.Add(persona);
            foreach (var cuenta in cuentas ?? new List<CuentaBanco>())
            {
                cuenta.IdPersona = persona.Idpersona;
                InsertarCuenta(cuenta);
            }
            return new RespuestaPeticion { EstadoPeticion = true, Mensaje = "Persona registrada." };
        }

        public List<Persona> BuscarPersonas(PersonaFilter filtro) =>
            Datos.Personas.Where(p => !filtro.AplicarFiltro ||
                    (Coincide(filtro.Idpersona, p.Idpersona)
                     && (string.IsNullOrEmpty(filtro.Cedula) || (p.Cedula ?? "").Contains(filtro.Cedula))
                     && (string.IsNullOrEmpty(filtro.Nombres) || p.NombreCompleto.Contains(filtro.Nombres, StringComparison.OrdinalIgnoreCase))
                     && Coincide(filtro.LugarTrabajo, p.LugarTrabajo ?? 0)
                     && Coincide(filtro.Ocupacion, p.Ocupacion ?? 0)
                     && Coincide(filtro.Provincia, p.Provincia ?? 0)
                     && Coincide(filtro.ReferidoPor, p.ReferidoPor ?? 0)))
                .Select(Completar).ToList();

        /// <summary>The person form's catalogs; with todos each list starts with an Id 0 "TODOS".</summary>
        public DatosPersonaDto DatosPersona(bool todos)
        {
            var datos = new DatosPersonaDto
            {
                LugaresTrabajo = Datos.LugaresTrabajo.ToList(),
                Ocupaciones = Datos.Ocupaciones.ToList(),
                Provincias = Datos.Provincias.ToList(),
                Referencias = Datos.Referencias.ToList()
            };
            if (todos)
            {
                datos.LugaresTrabajo.Insert(0, new LugarTrabajo { IdLugar = 0, NombreLugar = "TODOS" });
                datos.Ocupaciones.Insert(0, new Ocupacion { IdOcupacion = 0, NombreOcupacion = "TODOS" });
                datos.Provincias.Insert(0, new Provincia { IdProvincia = 0, NombreProvincia = "TODOS" });
                datos.Referencias.Insert(0, new Referencia { IdReferencia = 0, NombreReferencia = "TODOS" });
            }
            return datos;
        }

        public List<CuentaBanco> Cuentas(int idPersona) => Datos.Cuentas.Where(c => c.IdPersona == idPersona).ToList();

        public CuentaBanco InsertarCuenta(CuentaBanco cuenta)
        {
            PersonaPorId(cuenta.IdPersona);
            cuenta.Id = Datos.Cuentas.Select(c => c.Id).DefaultIfEmpty().Max() + 1;
            Datos.Cuentas.Add(cuenta);
            return cuenta;
        }

        public RespuestaPeticion EliminarCuenta(CuentaBanco cuenta)
        {
            if (Datos.Cuentas.RemoveAll(c => c.Id == cuenta.Id) == 0)
                throw NoExiste("Cuentas", $"No existe la cuenta {cuenta.Id}.");
            return new RespuestaPeticion { EstadoPeticion = true, Mensaje = "Cuenta eliminada." };
        }

        /// <summary>The MINERD payroll lookup: the cédula must be on it and the digits must end its account.</summary>
        public MinerdDto Minerd(MinerdRequest request)
        {
            var empleado = Datos.NominaMinerd.FirstOrDefault(n => Digitos(n.Cedula) == Digitos(request.Cedula))
                ?? throw NoExiste("MINERD", "La cédula no figura en la nómina del MINERD.");
            if (string.IsNullOrEmpty(request.DigitosCuenta) || !empleado.Cuenta.EndsWith(request.DigitosCuenta))
                throw Invalido("MINERD", "Los dígitos de la cuenta no coinciden con la nómina.");
            return new MinerdDto { Cedula = empleado.Cedula, Nombre = empleado.Nombre, Apellidos = empleado.Apellidos };
        }

        #endregion

        #region Holds

        private Oposicion Completar(Oposicion oposicion)
        {
            oposicion.Persona = Completar(PersonaPorId(oposicion.IdPersona));
            oposicion.Entidad = Datos.Entidades.FirstOrDefault(e => e.Id == oposicion.Identidad);
            oposicion.TipoNotificacion = Datos.TiposNotificacion.FirstOrDefault(t => t.Id == oposicion.IdTipoNotificacion);
            return oposicion;
        }

        public List<Oposicion> OposicionesDe(Persona persona) =>
            Datos.Oposiciones.Where(o => o.IdPersona == persona.Idpersona).Select(Completar).ToList();

        /// <summary>Stores the hold and ties the loans it lists to it.</summary>
        public Oposicion InsertarOposicion(Oposicion oposicion)
        {
            PersonaPorId(oposicion.IdPersona);
            var prestamos = (oposicion.Prestamos ?? new List<EncPrestamo>()).Select(p => PrestamoPorId(p.IdPrestamo, p.Letra)).ToList();
            oposicion.Id = Datos.Oposiciones.Select(o => o.Id).DefaultIfEmpty().Max() + 1;
            prestamos.ForEach(p => p.IdOposicion = oposicion.Id);
            Datos.Oposiciones.Add(oposicion);
            return Completar(oposicion);
        }

        /// <summary>Lifts a hold: it stays, inactive, with the lifting's number, amount, date, user and note.</summary>
        public RespuestaPeticion LevantarOposicion(Oposicion levantamiento)
        {
            var oposicion = Datos.Oposiciones.FirstOrDefault(o => o.Id == levantamiento.Id)
                ?? throw NoExiste("Oposiciones", $"No existe la oposición {levantamiento.Id}.");
            if (!oposicion.Estado)
                throw Invalido("Oposiciones", "La oposición ya está levantada.");
            oposicion.Estado = false;
            oposicion.LevantamientoNo = levantamiento.LevantamientoNo;
            oposicion.LevantamientoMonto = levantamiento.LevantamientoMonto;
            oposicion.LevantamientoFecha = levantamiento.LevantamientoFecha;
            oposicion.LevantamientoUsuario = levantamiento.LevantamientoUsuario;
            oposicion.LevantamientoNota = levantamiento.LevantamientoNota;
            return new RespuestaPeticion { EstadoPeticion = true, Mensaje = "Oposición levantada." };
        }

        public List<EncPrestamo> PrestamosDeOposicion(int idOposicion) =>
            Datos.Prestamos.Where(p => p.IdOposicion == idOposicion).Select(Completar).ToList();

        #endregion

        #region Loans

        private EncPrestamo Completar(EncPrestamo prestamo)
        {
            prestamo.Persona = Completar(PersonaPorId(prestamo.IdPersona));
            prestamo.TipoPrestamo = Datos.TiposPrestamo.FirstOrDefault(t => t.Id == prestamo.IdTipoPrestamo);
            return prestamo;
        }

        private EncPrestamo PrestamoPorId(int idPrestamo, string letra) =>
            Datos.Prestamos.FirstOrDefault(p => p.IdPrestamo == idPrestamo && p.Letra == letra)
            ?? throw NoExiste("Préstamos", $"No existe el préstamo {letra}-{idPrestamo}.");

        /// <summary>Stores a calculated loan under the next number of all loans, whatever its letter.</summary>
        public EncPrestamo CrearPrestamo(EncPrestamo prestamo)
        {
            PersonaPorId(prestamo.IdPersona);
            var tipo = Datos.TiposPrestamo.FirstOrDefault(t => t.Id == prestamo.IdTipoPrestamo)
                ?? throw Invalido("Préstamos", "El tipo de préstamo no existe.");
            if (prestamo.MontoPrestamo <= 0 || prestamo.DetPrestamo == null || prestamo.DetPrestamo.Count == 0)
                throw Invalido("Préstamos", "El préstamo no tiene monto o cuotas calculadas.");
            prestamo.Letra = tipo.Letra;
            prestamo.IdPrestamo = Datos.Prestamos.Select(p => p.IdPrestamo).DefaultIfEmpty().Max() + 1;
            prestamo.Fecha ??= DateTime.UtcNow;
            prestamo.FechaConclusion = null;
            prestamo.Estado = true;
            prestamo.IdOposicion = null;
            prestamo.SeleccionadoOposicion = false;
            foreach (var cuota in prestamo.DetPrestamo)
            {
                cuota.IdPrestamo = prestamo.IdPrestamo;
                cuota.Letra = prestamo.Letra;
                // Kept to the cent, as a money column keeps it, so paying the amount shown settles it.
                cuota.Cuota = Math.Round(cuota.Cuota, 2, MidpointRounding.AwayFromZero);
                cuota.MontoPago = 0;
                cuota.Pagada = false;
                cuota.FechaPago = null;
            }
            Datos.Prestamos.Add(prestamo);
            return Completar(prestamo);
        }

        public List<EncPrestamo> BuscarPrestamos(PrestamoFilter filtro) =>
            Datos.Prestamos.Where(p => Coincide(filtro.IdPrestamo, p.IdPrestamo)
                    && (string.IsNullOrEmpty(filtro.Letra) || p.Letra == filtro.Letra)
                    && Coincide(filtro.IdPersona, p.IdPersona)
                    && Coincide(filtro.IdTipoPrestamo, p.IdTipoPrestamo)
                    && (string.IsNullOrEmpty(filtro.Estado) || p.Estado == bool.Parse(filtro.Estado)))
                .Select(Completar).ToList();

        public List<EncPrestamo> PrestamosActivos(Persona persona) =>
            Datos.Prestamos.Where(p => p.IdPersona == persona.Idpersona && p.Estado && p.FechaConclusion == null)
                .Select(Completar).ToList();

        /// <summary>Voids a loan with its reason and voids its active payments.</summary>
        public EncPrestamo AnularPrestamo(EncPrestamo anulacion)
        {
            var prestamo = PrestamoPorId(anulacion.IdPrestamo, anulacion.Letra);
            if (!prestamo.Estado)
                throw Invalido("Préstamos", "Este préstamo ya está anulado.");
            foreach (var pago in Datos.Pagos.Where(p => p.IdPrestamo == prestamo.IdPrestamo && p.Letra == prestamo.Letra && p.Estado).ToList())
                Revertir(pago, anulacion.ConceptoAnulo);
            prestamo.Estado = false;
            prestamo.ConceptoAnulo = anulacion.ConceptoAnulo;
            prestamo.TextoAnulo = anulacion.TextoAnulo;
            return Completar(prestamo);
        }

        #endregion

        #region Payments

        private Pago Completar(Pago pago)
        {
            pago.EncPrestamo = Completar(PrestamoPorId(pago.IdPrestamo, pago.Letra));
            return pago;
        }

        /// <summary>
        /// Applies the amount to the loan's unpaid installments, oldest first; an installment is
        /// paid once its amount is covered, and the loan concludes once all are. What passes the
        /// balance is the change (Devuelta).
        /// </summary>
        public PagoResponseDto ProcesarPago(PagoDto pagoDto)
        {
            var prestamo = PrestamoPorId(pagoDto.EncPrestamo.IdPrestamo, pagoDto.EncPrestamo.Letra);
            decimal monto = pagoDto.Pago?.Monto ?? 0;
            if (monto <= 0)
                throw Invalido("Pagos", "El monto debe ser mayor a cero.");
            if (!prestamo.Estado || prestamo.FechaConclusion != null)
                throw Invalido("Pagos", "El préstamo está anulado o saldado.");
            var pendientes = prestamo.DetPrestamo.Where(c => !c.Pagada).OrderBy(c => c.IdCuota).ToList();

            var pago = pagoDto.Pago;
            pago.IdPago = Datos.Pagos.Select(p => p.IdPago).DefaultIfEmpty().Max() + 1;
            pago.IdPrestamo = prestamo.IdPrestamo;
            pago.Letra = prestamo.Letra;
            pago.IdTipoPago = pagoDto.TipoPago?.IdTipoPago ?? pago.IdTipoPago;
            pago.Fecha = DateTime.UtcNow;
            pago.Estado = true;
            pago.EncPrestamo = null;
            var aplicado = new List<(int, decimal)>();
            foreach (var cuota in pendientes.TakeWhile(_ => monto > 0))
            {
                decimal parte = Math.Min(cuota.Cuota - cuota.MontoPago, monto);
                cuota.MontoPago += parte;
                cuota.Pagada = cuota.MontoPago >= cuota.Cuota;
                cuota.FechaPago = pago.Fecha;
                monto -= parte;
                aplicado.Add((cuota.IdCuota, parte));
            }
            _aplicaciones[pago.IdPago] = aplicado;
            pago.IdCuota = aplicado[0].Item1;
            pago.Devuelta = monto;
            if (prestamo.DetPrestamo.All(c => c.Pagada))
                prestamo.FechaConclusion = pago.Fecha;
            Datos.Pagos.Add(pago);
            return new PagoResponseDto
            {
                EncPrestamo = Completar(prestamo),
                DetPrestamos = prestamo.DetPrestamo,
                Pagos = PagosDe(prestamo).OrderByDescending(p => p.IdPago).ToList()
            };
        }

        public List<Pago> BuscarPagos(PagoFilter filtro) =>
            Datos.Pagos.Select(Completar).Where(p => !filtro.AplicarFiltro ||
                    (Coincide(filtro.IdPago, p.IdPago)
                     && Coincide(filtro.IdPrestamo, p.IdPrestamo)
                     && (string.IsNullOrEmpty(filtro.IdCuota) || filtro.IdCuota == "0"
                         || _aplicaciones.GetValueOrDefault(p.IdPago, new()).Any(a => a.IdCuota.ToString() == filtro.IdCuota))
                     && Coincide(filtro.IdPersona, p.EncPrestamo.IdPersona)
                     && Coincide(filtro.IdTipoPrestamo, p.EncPrestamo.IdTipoPrestamo)
                     && (string.IsNullOrEmpty(filtro.Estado) || p.Estado == bool.Parse(filtro.Estado))))
                .ToList();

        public List<Pago> PagosDe(EncPrestamo prestamo) =>
            Datos.Pagos.Where(p => p.IdPrestamo == prestamo.IdPrestamo && p.Letra == prestamo.Letra).Select(Completar).ToList();

        /// <summary>Takes a payment back off the installments it paid and marks it void.</summary>
        public Pago AnularPago(Pago anulacion)
        {
            var pago = Datos.Pagos.FirstOrDefault(p => p.IdPago == anulacion.IdPago)
                ?? throw NoExiste("Pagos", $"No existe el pago {anulacion.IdPago}.");
            if (!pago.Estado)
                throw Invalido("Pagos", "El pago está nulo.");
            Revertir(pago, anulacion.ConceptoAnulo);
            return Completar(pago);
        }

        private void Revertir(Pago pago, string concepto)
        {
            var prestamo = PrestamoPorId(pago.IdPrestamo, pago.Letra);
            foreach (var (idCuota, monto) in _aplicaciones.GetValueOrDefault(pago.IdPago, new()))
            {
                var cuota = prestamo.DetPrestamo.First(c => c.IdCuota == idCuota);
                cuota.MontoPago -= monto;
                cuota.Pagada = false;
                if (cuota.MontoPago <= 0)
                    cuota.FechaPago = null;
            }
            prestamo.FechaConclusion = null;
            pago.Estado = false;
            pago.ConceptoAnulo = concepto;
        }

        #endregion

        #region Collections

        /// <summary>
        /// Unpaid installments of active loans: overdue ones (due before Fecha) or those due in
        /// Fecha's month, and both when EnAtraso is null; ConOposicion and IdTipoPrestamo narrow
        /// when set.
        /// </summary>
        public List<CobroMesDto> CuotasACobrar(CuotaACobrarFilter filtro) =>
            (from prestamo in Datos.Prestamos
             where prestamo.Estado
                   && (filtro.IdTipoPrestamo == null || prestamo.IdTipoPrestamo == filtro.IdTipoPrestamo)
                   && (filtro.ConOposicion == null || filtro.ConOposicion == Datos.Oposiciones.Any(o => o.Id == prestamo.IdOposicion && o.Estado))
             let persona = PersonaPorId(prestamo.IdPersona)
             from cuota in prestamo.DetPrestamo
             where !cuota.Pagada
                   && (filtro.EnAtraso != false && Dia(cuota.Fecha) < Dia(filtro.Fecha)
                       || filtro.EnAtraso != true && Dia(cuota.Fecha).Year == Dia(filtro.Fecha).Year && Dia(cuota.Fecha).Month == Dia(filtro.Fecha).Month)
             select new CobroMesDto
             {
                 PrestamoNo = $"{prestamo.Letra}-{prestamo.IdPrestamo}",
                 CuotaNo = cuota.IdCuota,
                 FechaCuota = cuota.Fecha,
                 MontoCuota = cuota.Cuota,
                 MontoPagado = cuota.MontoPago,
                 NombreCliente = persona.NombreCompleto,
                 Telefono = persona.Celular ?? persona.Telefono
             }).ToList();

        public GestionCobroDto RegistrarGestion(GestionCobroCreateDto nueva)
        {
            var prestamo = PrestamoPorId(nueva.IdPrestamo, nueva.Letra);
            var gestion = JsonSerializer.Deserialize<GestionCobroDto>(JsonSerializer.Serialize(nueva, Json), Json);
            gestion.IdGestion = Datos.Gestiones.Select(g => g.IdGestion).DefaultIfEmpty().Max() + 1;
            gestion.IdPersona = prestamo.IdPersona;
            gestion.Activo = true;
            gestion.FechaGestion ??= DateTime.Now;
            Datos.Gestiones.Add(gestion);
            return gestion;
        }

        public List<GestionCobroDto> BuscarGestiones(GestionCobroFilter filtro) =>
            Datos.Gestiones.Where(g => (filtro.IdPrestamo == null || g.IdPrestamo == filtro.IdPrestamo)
                    && (string.IsNullOrEmpty(filtro.Letra) || g.Letra == filtro.Letra)
                    && (filtro.IdCuota == null || g.IdCuota == filtro.IdCuota)
                    && (filtro.IdPersona == null || g.IdPersona == filtro.IdPersona)
                    && (string.IsNullOrEmpty(filtro.UsuarioRegistro) || g.UsuarioRegistro == filtro.UsuarioRegistro)
                    && (filtro.Desde == null || Dia(g.FechaGestion.Value) >= Dia(filtro.Desde.Value))
                    && (filtro.Hasta == null || Dia(g.FechaGestion.Value) <= Dia(filtro.Hasta.Value))
                    && (!filtro.SoloActivos || g.Activo))
                .ToList();

        /// <summary>
        /// WhatsApp can't be had here: a valid message (an 11-digit number and a text) goes to the
        /// outbox and answers Success; any other answers Success false with an Error.
        /// </summary>
        public WhatsAppSendResponse EnviarWhatsApp(WhatsAppSendRequest request)
        {
            if ((request.NumeroCliente ?? "").Length != 11 || Digitos(request.NumeroCliente) != request.NumeroCliente)
                return new WhatsAppSendResponse { Success = false, Error = "El número debe tener 11 dígitos." };
            if (string.IsNullOrWhiteSpace(request.Mensaje))
                return new WhatsAppSendResponse { Success = false, Error = "El mensaje está vacío." };
            Datos.Salida.Add(request);
            return new WhatsAppSendResponse { Success = true, Detail = $"Mensaje {Datos.Salida.Count} en cola para {request.NumeroCliente}." };
        }

        #endregion
    }
}
