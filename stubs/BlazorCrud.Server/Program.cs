// Stand-in for the program's server, which is not part of this repository: it hosts the client and
// answers every api route that the client calls from the in-memory store in Almacen.cs, seeded from
// datos.json. Every answer is computed from the store.
using BlazorCrud.Shared;
using System.Globalization;

var builder = WebApplication.CreateBuilder(args);
builder.WebHost.UseStaticWebAssets();
var app = builder.Build();
var a = Almacen.Cargar(Path.Combine(AppContext.BaseDirectory, "datos.json"));

ResponseAPI<T> Bien<T>(T valor) => new ResponseAPI<T> { EsCorrecto = true, Valor = valor };
ResponseAPI<T> Fallo<T>(string mensaje) => new ResponseAPI<T> { EsCorrecto = false, Mensaje = mensaje };
T Con<T>(Func<T> accion) { lock (a) return accion(); }

app.UseBlazorFrameworkFiles();
app.UseStaticFiles();

var api = app.MapGroup("/api");

// Usuarios
api.MapPost("/Usuarios/Login", (UsuarioDTO datos) => Con(() =>
{
    var usuario = a.Usuarios.FirstOrDefault(u => u.Correo == datos.Correo && u.Clave == datos.Clave);
    return usuario == null ? Fallo<UsuarioDTO>("Correo o clave incorrectos") : Bien(Almacen.SinClave(usuario));
}));
api.MapGet("/Usuarios/Lista", () => Con(() => Bien(a.Usuarios.Select(Almacen.SinClave).ToList())));
api.MapPost("/Usuarios/AgregarUsuario", (UsuarioDTO usuario) => Con(() =>
{
    usuario.IdUsuario = a.Usuarios.Select(u => u.IdUsuario).DefaultIfEmpty().Max() + 1;
    a.Usuarios.Add(usuario);
    return Bien(usuario.IdUsuario);
}));
api.MapDelete("/Usuarios/Eliminar/{id:int}", (int id) => Con(() =>
    a.Usuarios.RemoveAll(u => u.IdUsuario == id) > 0 ? Bien(id) : Fallo<int>($"No existe el usuario {id}")));

// Clientes y suplidores
api.MapGet("/Cliente/Lista", () => Con(() => Bien(a.Clientes
    .Select(c => new ClienteDTO
    {
        CODIGO_CLIE = c.Codigo,
        NOMBRES = c.Nombres,
        TELEFONO = c.Telefono,
        DOCUMENTO = c.Documento,
        TOTAL_DEUDA = a.FacturasConDeuda().Where(f => f.CodigoCliente == c.Codigo).Sum(f => f.Deuda)
    })
    .Where(c => c.TOTAL_DEUDA > 0).ToList())));
api.MapGet("/Cliente/Lista2", () => Con(() => Bien(a.FacturasConDeuda()
    .Join(a.Clientes, f => f.CodigoCliente, c => c.Codigo, (f, c) => new ClienteDTOdias
    {
        FACTURA = f.Numero,
        FECHA = f.Fecha,
        NOMBRES = c.Nombres,
        TELEFONO = c.Telefono,
        MONTO = f.Deuda,
        DIASATRASO = Almacen.DiasDesde(f.Fecha)
    }).ToList())));
api.MapGet("/Cliente/ListaSuplidores", () => Con(() => Bien(a.Compras.Where(c => c.Deuda > 0)
    .Select(c => new SuplidoresDTO
    {
        CODIGO_COM = c.Codigo,
        FACTURANo = c.Factura,
        FECHA = c.Fecha.ToString("dd-MM-yyyy"),
        NOMBRE = c.Nombre,
        RNC = c.Rnc,
        DEUDA = c.Deuda,
        DIASATRASO = Almacen.DiasDesde(c.Fecha)
    }).ToList())));
api.MapGet("/ProcedimientosAlmacenado/{idCliente:int}", (int idCliente) => Con(() => a.FacturasConDeuda()
    .Where(f => f.CodigoCliente == idCliente).OrderBy(f => f.Fecha)
    .Select(f => new FacturasPendienteDTO { FACTURA = f.Numero, COD_DEUDA = f.CodDeuda, FECHA = f.Fecha.ToString("dd-MM-yyyy"), DEUDA = f.Deuda })
    .ToList()));

// Ventas
api.MapPost("/VentaRango/ListarVentas", (RangoFechas rango) => Con(() =>
    a.Ventas(a.Facturas.Where(f => f.Fecha.Date >= rango.FechaInicio.Date && f.Fecha.Date <= rango.FechaFin.Date))));
api.MapGet("/VentaRango/Lista", () => Con(() => Bien(a.Ventas(a.Facturas))));

// Cajas, recibos y pagos
api.MapGet("/Dinero/Lista", () => Con(() => Bien(a.Cajas.Where(c => c.Abierta)
    .Select(c => new DineroDTO { CODIGO_CAJA = c.Codigo, MONTO = a.Pagos.Where(p => p.Caja == c.Codigo).Sum(p => p.Monto) })
    .ToList())));
api.MapGet("/Correlativo/Lista", () => Con(() => Bien(new List<CorrelativoReciboDTO>
{
    new CorrelativoReciboDTO
    {
        RECIBO = a.Pagos.Count == 0 ? a.PrimerRecibo.ToString() : (a.Pagos.Max(p => int.Parse(p.Recibo)) + 1).ToString()
    }
})));
api.MapGet("/Correlativo/ListaIdCaja", () => Con(() => Bien(a.Cajas.Where(c => c.Abierta)
    .Select(c => new EstadoCajaDTO { CODIGO_CAJA = c.Codigo }).ToList())));
api.MapPost("/Pago/AgregarPago/{factura}/{usuario}/{codDeuda:int}/{monto}/{recibo}/{caja:int}",
    (string factura, string usuario, int codDeuda, string monto, string recibo, int caja) => Con(() =>
{
    var pendiente = a.Facturas.FirstOrDefault(f => f.Numero == factura && f.CodDeuda == codDeuda);
    if (pendiente == null)
        return Results.NotFound(Fallo<int>($"No existe la factura {factura}"));
    var cantidad = decimal.Parse(monto, CultureInfo.InvariantCulture);
    pendiente.Deuda -= cantidad;
    a.Pagos.Add(new Pago { Recibo = recibo, Factura = factura, CodDeuda = codDeuda, Usuario = usuario, Monto = cantidad, Caja = caja, Fecha = DateTime.Now });
    return Results.Ok(Bien(codDeuda));
}));
api.MapGet("/Factura/ListarReciboAnular", () => Con(() => Bien(a.Pagos.GroupBy(p => p.Recibo)
    .Select(g => new FacturaDTO { RECIBO = g.Key, FECHA = g.First().Fecha, MONTO = g.Sum(p => p.Monto) }).ToList())));
api.MapGet("/Factura/ListarDetalleReciboAnular", () => Con(() => Bien(a.Pagos
    .Select(p => new DetalleFacturaDTO { RECIBO = p.Recibo, FACTURA = p.Factura, MONTO = p.Monto }).ToList())));

// Departamentos
api.MapGet("/Departamento/Lista", () => Con(() => Bien(a.Departamentos)));
api.MapPost("/Departamento/AgregarDepartamento", (DepartamentoDTO departamento) => Con(() =>
{
    departamento.IdDepartamento = a.Departamentos.Select(d => d.IdDepartamento).DefaultIfEmpty().Max() + 1;
    a.Departamentos.Add(departamento);
    return Bien(departamento.IdDepartamento);
}));
api.MapPut("/Departamento/Editar/{id:int}", (int id, DepartamentoDTO datos) => Con(() =>
{
    var departamento = a.Departamentos.FirstOrDefault(d => d.IdDepartamento == id);
    if (departamento == null)
        return Fallo<int>($"No existe el departamento {id}");
    departamento.Nombre = datos.Nombre;
    return Bien(id);
}));
api.MapDelete("/Departamento/Eliminar/{id:int}", (int id) => Con(() =>
    a.Departamentos.RemoveAll(d => d.IdDepartamento == id) > 0 ? Bien(id) : Fallo<int>($"No existe el departamento {id}")));

// Empleados
api.MapGet("/Empleado/Lista", () => Con(() => Bien(a.Empleados.Select(a.ConDepartamento).ToList())));
api.MapGet("/Empleado/Buscar/{id:int}", (int id) => Con(() =>
{
    var empleado = a.Empleados.FirstOrDefault(e => e.IdEmpleado == id);
    return empleado == null ? Fallo<EmpleadoDTO>($"No existe el empleado {id}") : Bien(a.ConDepartamento(empleado));
}));
api.MapPost("/Empleado/Guardar", (EmpleadoDTO empleado) => Con(() =>
{
    empleado.IdEmpleado = a.Empleados.Select(e => e.IdEmpleado).DefaultIfEmpty().Max() + 1;
    a.Empleados.Add(empleado);
    return Bien(empleado.IdEmpleado);
}));
api.MapPut("/Empleado/Editar/{id:int}", (int id, EmpleadoDTO datos) => Con(() =>
{
    var indice = a.Empleados.FindIndex(e => e.IdEmpleado == id);
    if (indice < 0)
        return Fallo<int>($"No existe el empleado {id}");
    datos.IdEmpleado = id;
    datos.ImagenBase64 ??= a.Empleados[indice].ImagenBase64;
    a.Empleados[indice] = datos;
    return Bien(id);
}));
api.MapDelete("/Empleado/Eliminar/{id:int}", (int id) => Con(() =>
    a.Empleados.RemoveAll(e => e.IdEmpleado == id) > 0 ? Bien(id) : Fallo<int>($"No existe el empleado {id}")));

app.MapFallbackToFile("index.html");
app.Run();

record RangoFechas(DateTime FechaInicio, DateTime FechaFin);
