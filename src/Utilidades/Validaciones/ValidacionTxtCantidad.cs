/*
 * WPF binding rule that rejects empty or whitespace text, a plain "0" as empty too, and text that
 * does not parse as a decimal, returning Spanish error messages.
 */
using System;
using System.Globalization;
using System.Windows.Controls;

namespace SybeNix.Utilidades.Validaciones
{
    public class ValidacionTxtCantidad : ValidationRule
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            string txt = (string)value;
            if (string.IsNullOrWhiteSpace(txt) || txt.Equals("0"))
                return new ValidationResult(false, "Este campo está vacío.");

            // Parses with the current culture, which App sets to es-DO.
            if (!Decimal.TryParse(txt, out _))
                return new ValidationResult(false, "Debe de agregar únicamente valores numéricos");

            return ValidationResult.ValidResult;
        }
    }
}
