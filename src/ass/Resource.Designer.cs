namespace ass
{
    [System.CodeDom.Compiler.GeneratedCode("Xamarin.Android.Build.Tasks", "1.0.0.0")]
    public partial class Resource
    {
        static Resource()
        {
            global::Android.Runtime.ResourceIdManager.UpdateIdValues();
        }

        public static void UpdateIdValues()
        {
        }

        public partial class Attribute
        {
            static Attribute()
            {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }

            private Attribute()
            {
            }
        }

        public partial class Id
        {
            public const int addressText = 2131034113;
            public const int logText = 2131034115;
            public const int progressBar = 2131034112;
            public const int scrollView = 2131034114;

            static Id()
            {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }

            private Id()
            {
            }
        }

        public partial class Layout
        {
            public const int Main = 2130903040;

            static Layout()
            {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }

            private Layout()
            {
            }
        }

        public partial class Mipmap
        {
            public const int ic_launcher = 2130837504;

            static Mipmap()
            {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }

            private Mipmap()
            {
            }
        }

        public partial class String
        {
            public const int app_name = 2130968576;

            static String()
            {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }

            private String()
            {
            }
        }
    }
}
