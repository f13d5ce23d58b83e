using System;

// ReSharper disable JoinDeclarationAndInitializer
// ReSharper disable LocalVariableHidesMember

namespace BELLATIA.Common.Annotations
{
    /// <summary>
    /// Indicates that the value of the marked element could be
    /// <c>null</c>
    /// sometimes, so the check for
    /// <c>null</c>
    /// is necessary before its usage.
    /// <para>
    /// Example:
    /// <code><![CDATA[
    /// [CanBeNull] public object Test() { return null; } public void UseTest() { var p = Test(); if (p != null) { /*Do something*/ } }
    /// ]]></code>
    /// </para>
    /// </summary>
    [AttributeUsageAttribute(
        AttributeTargets.Method | AttributeTargets.Parameter | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Delegate,
        AllowMultiple = false,
        Inherited = true)]
    public sealed class CanBeNullAttribute : Attribute
    {
        /// <summary>
        /// The annotation attributes carry no runtime behaviour; they are markers read by code
        /// analysis tools.
        /// </summary>
        public CanBeNullAttribute()
        {
        }
    }

    /// <summary>
    /// Indicates that the value of the marked element could
    /// <b>never</b>
    /// be
    /// <c>null</c>
    /// .
    /// <para>
    /// Example:
    /// <code><![CDATA[
    /// [NotNull] public object Foo() { return null; }
    /// ]]></code>
    /// </para>
    /// </summary>
    [AttributeUsageAttribute(
        AttributeTargets.Method | AttributeTargets.Parameter | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Delegate,
        AllowMultiple = false,
        Inherited = true)]
    public sealed class NotNullAttribute : Attribute
    {
        public NotNullAttribute()
        {
        }
    }

    /// <summary>
    /// Indicates that the marked method builds string by format pattern and (optional) arguments.
    /// Parameter, which contains format string, should be given in constructor.
    /// The format string should be in
    /// <see cref="string.Format(IFormatProvider,string,object[])" />
    /// -like form.
    /// <para>
    /// Example:
    /// <code><![CDATA[
    /// [StringFormatMethod("message")] public void ShowError(string message, params object[] args) { /* do something */ } public void Foo() { ShowError("Failed: {0}"/*this parameter is format string*//*, e.Message#1#); }
    /// ]]></code>
    /// </para>
    /// </summary>
    [AttributeUsageAttribute(AttributeTargets.Method | AttributeTargets.Constructor,
        AllowMultiple = false,
        Inherited = true)]
    public sealed class StringFormatMethodAttribute : Attribute
    {
        /// <summary>
        /// Specifies which parameter of an annotated method should be treated as format-string
        /// </summary>
        public StringFormatMethodAttribute(string formatParameterName)
        {
            // Holds the name of the parameter that holds the format string, not the format string
            // itself.
            FormatParameterName = formatParameterName;
        }

        public string FormatParameterName { get; private set; }
    }

    /// <summary>
    /// Indicates that the marked parameter is an invoker method of some action. Such action can not be called
    /// directly.
    /// <para>
    /// Example:
    /// <code><![CDATA[
    /// public void Cancellable(Action someActionInvoker, CancellationToken cancellationToken) { using (cancellationToken.Register([InvokerParameterName] someActionInvoker)) { /* some long-running operation */ } }
    /// ]]></code>
    /// </para>
    /// </summary>
    [AttributeUsageAttribute(AttributeTargets.Parameter, AllowMultiple = false, Inherited = true)]
    public sealed class InvokerParameterNameAttribute : Attribute
    {
        public InvokerParameterNameAttribute()
        {
        }
    }

    /// <summary>
    /// Indicates that method is intended for use in NotifyPropertyChanged events,
    /// which connected to ReSharper code interpretation for type of property
    /// <para>
    /// Example:
    /// <code><![CDATA[
    /// public MyClass()
    /// {
    ///   var viewModel = new MyViewModel();
    ///   viewModel.PropertyChanged += MyHandler;
    ///   viewModel.Surname = "Sharp"; //In r# 7 giving warning for custom properties setters which don't call `NotifyPropertyChanged` or throw exception 
    /// }
    /// 
    /// class MyViewModel : INotifyPropertyChanged
    /// {
    ///   public event PropertyChangedEventHandler PropertyChanged = delegate { };
    ///   [NotifyPropertyChangedInvocator]
    ///   protected virtual void NotifyPropertyChanged(string propertyName = null) => PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
    ///   public string Name
    ///   {
    ///     get { return someName; }
    ///     set { someName = value; NotifyPropertyChanged(); } //no warning here
    ///   }
    /// }
    /// ]]></code>
    /// </para>
    /// </summary>
    [AttributeUsageAttribute(AttributeTargets.Method, AllowMultiple = false, Inherited = true)]
    public sealed class NotifyPropertyChangedInvocatorAttribute : Attribute
    {
        public NotifyPropertyChangedInvocatorAttribute()
        {
        }

        /// <summary>
        /// Names the parameter that carries the property name for change notification.
        /// </summary>
        public NotifyPropertyChangedInvocatorAttribute(string parameterName)
        {
            ParameterName = parameterName;
        }

        public string ParameterName { get; private set; }
    }

}
