public class BootTests { [Xunit.Fact] public void Builds() { } }
