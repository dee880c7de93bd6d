namespace FireFormInterfaces.Forms2026
{
    // Marker interfaces of the other 2026 forms. The shared payer and recipient rules test for
    // them to pick each form's variant of a rule; nothing in this part implements them.
    public interface IW_2C { }
    public interface I_1042_S { }
    public interface I_1094_C { }
    public interface I_1095_B { }
    public interface I_1095_C { }
    public interface I_1098 { }
    public interface I_1098_T { }
    public interface I_1099_B { }
    public interface I_1099_C { }
    public interface I_1099_DIV { }
    public interface I_1099_G { }
    public interface I_1099_INT { }
    public interface I_1099_K { }
    public interface I_1099_MISC { }
    public interface I_1099_NEC { }
    public interface I_1099_R { }
    public interface I_1099_S { }
    public interface I_5498 { }
    public interface I_5498_QA { }
    public interface I_5498_SA { }
    public interface I_940 { }
    public interface I_941 { }
}
