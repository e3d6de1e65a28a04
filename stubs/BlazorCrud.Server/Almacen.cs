// Part of the stand-in for the program's server: the in-memory store, seeded from datos.json.
// Changes last while the server runs.
using BlazorCrud.Shared;
using System.Text.Json;

public class Cliente
{
    public int Codigo { get; set; }
    public string Nombres { get; set; }
    public string Telefono { get; set; }
    public string Documento { get; set; }
}

public class Factura
{
    public string Numero { get; set; }
    public int CodigoCliente { get; set; }
    public DateTime Fecha { get; set; }
    public decimal Monto { get; set; }
    public decimal Deuda { get; set; }
    public int CodDeuda { get; set; }
    public string Comprobante { get; set; }
    public bool Anulada { get; set; }
}

public class Compra
{
    public string Codigo { get; set; }
    public string Factura { get; set; }
    public DateTime Fecha { get; set; }
    public string Nombre { get; set; }
    public string Rnc { get; set; }
    public decimal Deuda { get; set; }
}

public class Pago
{
    public string Recibo { get; set; }
    public string Factura { get; set; }
    public int CodDeuda { get; set; }
    public string Usuario { get; set; }
    public decimal Monto { get; set; }
    public int Caja { get; set; }
    public DateTime Fecha { get; set; }
}

public class Caja
{
    public int Codigo { get; set; }
    public bool Abierta { get; set; }
}

public class Almacen
{
    public int PrimerRecibo { get; set; }
    public List<Cliente> Clientes { get; set; } = new();
    public List<Factura> Facturas { get; set; } = new();
    public List<Compra> Compras { get; set; } = new();
    public List<Pago> Pagos { get; set; } = new();
    public List<Caja> Cajas { get; set; } = new();
    public List<DepartamentoDTO> Departamentos { get; set; } = new();
    public List<EmpleadoDTO> Empleados { get; set; } = new();
    public List<UsuarioDTO> Usuarios { get; set; } = new();

    public static Almacen Cargar(string ruta)
    {
        return JsonSerializer.Deserialize<Almacen>(File.ReadAllText(ruta), new JsonSerializerOptions(JsonSerializerDefaults.Web));
    }

    public static int DiasDesde(DateTime fecha) => (DateTime.Today - fecha.Date).Days;

    public IEnumerable<Factura> FacturasConDeuda() => Facturas.Where(f => !f.Anulada && f.Deuda > 0);

    public List<VentaRangoDTO> Ventas(IEnumerable<Factura> facturas)
    {
        var lista = facturas.ToList();
        var total = lista.Sum(f => f.Monto);
        return lista.Select(f => new VentaRangoDTO
        {
            CODIGO_DOC = f.Numero,
            FECHA = f.Fecha,
            MONTO = f.Monto,
            ESTADO = f.Anulada ? "ANULADO" : f.Deuda > 0 ? "PENDIENTE" : "CANCELADO",
            DEUDA = f.Deuda,
            TOTAL_VENTAS = total,
            COMPROBANTE = f.Comprobante
        }).ToList();
    }

    public EmpleadoDTO ConDepartamento(EmpleadoDTO e)
    {
        e.Departamento = Departamentos.FirstOrDefault(d => d.IdDepartamento == e.IdDepartamento);
        return e;
    }

    public static UsuarioDTO SinClave(UsuarioDTO u) =>
        new UsuarioDTO { IdUsuario = u.IdUsuario, Nombre = u.Nombre, Correo = u.Correo, Rol = u.Rol };
}
