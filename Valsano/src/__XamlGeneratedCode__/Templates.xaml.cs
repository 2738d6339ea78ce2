/*
 * Builds a resource dictionary that first merges Themes/Colours.xaml and then registers eleven
 * data templates under fixed string keys. Each template gets its own loader object, and that
 * loader's LoadDataTemplate method becomes the template's LoadTemplate delegate, so a template's
 * content is built when it is inflated rather than here. Every loader receives the same NameScope
 * instance, a parentValues array holding its template followed by this dictionary, and this
 * dictionary as root.
 */
using Microsoft.Maui.Controls.Xaml;
using System.Reflection;
using System;
using Microsoft.Maui.Controls;

namespace __XamlGeneratedCode__ {
    [global::Microsoft.Maui.Controls.Xaml.XamlFilePathAttribute("Themes/Templates.xaml")]
    [global::Microsoft.Maui.Controls.Xaml.XamlCompilationAttribute(global::Microsoft.Maui.Controls.Xaml.XamlCompilationOptions.Compile)]
    [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
    public partial class __Type682CA0D1527B921A : global::Microsoft.Maui.Controls.ResourceDictionary {
        /// <summary>
        /// Construction runs InitializeComponent at once, so the merged colours and all eleven
        /// keyed templates exist as soon as the instance is created. Nothing else has to be called
        /// before the dictionary is used.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Maui.Controls.SourceGen", "1.0.0.0")]
        public __Type682CA0D1527B921A() {
            this.InitializeComponent();
        }
        /// <summary>
        /// Colours.xaml is merged before any template is added, so colour resources used inside a
        /// template can resolve through MergedDictionaries when it is inflated. Each template gets
        /// its LoadTemplate delegate before it is stored under its key. Keys such as
        /// "ValsanoTemplate" and "CourseVolunteer" are the names other pages must use to look the
        /// templates up, so renaming one here breaks every lookup that uses it.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Maui.Controls.SourceGen", "1.0.0.0")]
        private void InitializeComponent() {
            global::Microsoft.Maui.Controls.ResourceDictionary colours = new global::Microsoft.Maui.Controls.ResourceDictionary();
            global::Microsoft.Maui.Controls.DataTemplate valsanoTemplate = new global::Microsoft.Maui.Controls.DataTemplate();
            global::Microsoft.Maui.Controls.DataTemplate valsanoGenderPositionTemplate = new global::Microsoft.Maui.Controls.DataTemplate();
            global::Microsoft.Maui.Controls.DataTemplate valsanoNoEventNameTemplate = new global::Microsoft.Maui.Controls.DataTemplate();
            global::Microsoft.Maui.Controls.DataTemplate notValsanoTemplate = new global::Microsoft.Maui.Controls.DataTemplate();
            global::Microsoft.Maui.Controls.DataTemplate freedomTemplate = new global::Microsoft.Maui.Controls.DataTemplate();
            global::Microsoft.Maui.Controls.DataTemplate volunteerRunNumberTemplate = new global::Microsoft.Maui.Controls.DataTemplate();
            global::Microsoft.Maui.Controls.DataTemplate challengeTemplate = new global::Microsoft.Maui.Controls.DataTemplate();
            global::Microsoft.Maui.Controls.DataTemplate friendValsanoTemplate = new global::Microsoft.Maui.Controls.DataTemplate();
            global::Microsoft.Maui.Controls.DataTemplate friendVolunteerTemplate = new global::Microsoft.Maui.Controls.DataTemplate();
            global::Microsoft.Maui.Controls.DataTemplate courseResult = new global::Microsoft.Maui.Controls.DataTemplate();
            global::Microsoft.Maui.Controls.DataTemplate courseVolunteer = new global::Microsoft.Maui.Controls.DataTemplate();
            global::Microsoft.Maui.Controls.Internals.NameScope nameScope = new global::Microsoft.Maui.Controls.Internals.NameScope();
            global::System.Uri coloursSource = new global::System.Uri("Colours.xaml;assembly=Valsano", global::System.UriKind.RelativeOrAbsolute);
            colours.SetAndLoadSource(coloursSource, "Themes/Colours.xaml", typeof(__Type682CA0D1527B921A).Assembly, new global::Microsoft.Maui.Controls.Xaml.XmlLineInfo(10, 29));
            colours.Source = coloursSource;
            this.MergedDictionaries.Add(colours);

            cd valsanoLoader = new cd {
                _scope0 = nameScope, _scope1 = nameScope, _scope2 = nameScope, _scope3 = nameScope, _scope4 = nameScope, _scope5 = nameScope,
                _scope6 = nameScope, _scope7 = nameScope, _scope8 = nameScope, _scope9 = nameScope, _scope10 = nameScope, _scope11 = nameScope,
                _scope12 = nameScope, _scope13 = nameScope, _scope14 = nameScope, _scope15 = nameScope, _scope16 = nameScope, _scope17 = nameScope,
                _scope18 = nameScope, _scope19 = nameScope, _scope20 = nameScope, _scope21 = nameScope, _scope22 = nameScope, _scope23 = nameScope,
                _scope24 = nameScope, _scope25 = nameScope, _scope26 = nameScope, _scope27 = nameScope, _scope28 = nameScope, _scope29 = nameScope,
                _scope30 = nameScope, _scope31 = nameScope, _scope32 = nameScope, _scope33 = nameScope, _scope34 = nameScope, _scope35 = nameScope,
                parentValues = new object[] { valsanoTemplate, this },
                root = this,
            };
            valsanoTemplate.LoadTemplate = valsanoLoader.LoadDataTemplate;
            this.Add("ValsanoTemplate", valsanoTemplate);

            ce valsanoGenderPositionLoader = new ce {
                _scope0 = nameScope, _scope1 = nameScope, _scope2 = nameScope, _scope3 = nameScope, _scope4 = nameScope, _scope5 = nameScope,
                _scope6 = nameScope, _scope7 = nameScope, _scope8 = nameScope, _scope9 = nameScope, _scope10 = nameScope, _scope11 = nameScope,
                _scope12 = nameScope, _scope13 = nameScope, _scope14 = nameScope, _scope15 = nameScope, _scope16 = nameScope, _scope17 = nameScope,
                _scope18 = nameScope, _scope19 = nameScope, _scope20 = nameScope, _scope21 = nameScope, _scope22 = nameScope, _scope23 = nameScope,
                _scope24 = nameScope, _scope25 = nameScope, _scope26 = nameScope, _scope27 = nameScope, _scope28 = nameScope, _scope29 = nameScope,
                _scope30 = nameScope, _scope31 = nameScope, _scope32 = nameScope, _scope33 = nameScope, _scope34 = nameScope, _scope35 = nameScope,
                parentValues = new object[] { valsanoGenderPositionTemplate, this },
                root = this,
            };
            valsanoGenderPositionTemplate.LoadTemplate = valsanoGenderPositionLoader.LoadDataTemplate;
            this.Add("ValsanoGenderPositionTemplate", valsanoGenderPositionTemplate);

            cf valsanoNoEventNameLoader = new cf {
                _scope0 = nameScope, _scope1 = nameScope, _scope2 = nameScope, _scope3 = nameScope, _scope4 = nameScope, _scope5 = nameScope,
                _scope6 = nameScope, _scope7 = nameScope, _scope8 = nameScope, _scope9 = nameScope, _scope10 = nameScope, _scope11 = nameScope,
                _scope12 = nameScope, _scope13 = nameScope, _scope14 = nameScope, _scope15 = nameScope, _scope16 = nameScope, _scope17 = nameScope,
                _scope18 = nameScope, _scope19 = nameScope, _scope20 = nameScope, _scope21 = nameScope, _scope22 = nameScope, _scope23 = nameScope,
                _scope24 = nameScope, _scope25 = nameScope, _scope26 = nameScope, _scope27 = nameScope, _scope28 = nameScope, _scope29 = nameScope,
                _scope30 = nameScope, _scope31 = nameScope, _scope32 = nameScope, _scope33 = nameScope, _scope34 = nameScope, _scope35 = nameScope,
                parentValues = new object[] { valsanoNoEventNameTemplate, this },
                root = this,
            };
            valsanoNoEventNameTemplate.LoadTemplate = valsanoNoEventNameLoader.LoadDataTemplate;
            this.Add("ValsanoNoEventNameTemplate", valsanoNoEventNameTemplate);

            cg notValsanoLoader = new cg {
                _scope0 = nameScope, _scope1 = nameScope, _scope2 = nameScope, _scope3 = nameScope, _scope4 = nameScope, _scope5 = nameScope,
                _scope6 = nameScope, _scope7 = nameScope, _scope8 = nameScope, _scope9 = nameScope, _scope10 = nameScope, _scope11 = nameScope,
                _scope12 = nameScope, _scope13 = nameScope, _scope14 = nameScope, _scope15 = nameScope, _scope16 = nameScope, _scope17 = nameScope,
                _scope18 = nameScope, _scope19 = nameScope, _scope20 = nameScope, _scope21 = nameScope, _scope22 = nameScope, _scope23 = nameScope,
                _scope24 = nameScope, _scope25 = nameScope, _scope26 = nameScope, _scope27 = nameScope, _scope28 = nameScope, _scope29 = nameScope,
                _scope30 = nameScope, _scope31 = nameScope, _scope32 = nameScope, _scope33 = nameScope, _scope34 = nameScope, _scope35 = nameScope,
                parentValues = new object[] { notValsanoTemplate, this },
                root = this,
            };
            notValsanoTemplate.LoadTemplate = notValsanoLoader.LoadDataTemplate;
            this.Add("NotValsanoTemplate", notValsanoTemplate);

            ch freedomLoader = new ch {
                _scope0 = nameScope, _scope1 = nameScope, _scope2 = nameScope, _scope3 = nameScope, _scope4 = nameScope, _scope5 = nameScope,
                _scope6 = nameScope, _scope7 = nameScope, _scope8 = nameScope, _scope9 = nameScope, _scope10 = nameScope, _scope11 = nameScope,
                _scope12 = nameScope, _scope13 = nameScope, _scope14 = nameScope, _scope15 = nameScope, _scope16 = nameScope, _scope17 = nameScope,
                _scope18 = nameScope, _scope19 = nameScope, _scope20 = nameScope, _scope21 = nameScope, _scope22 = nameScope, _scope23 = nameScope,
                _scope24 = nameScope, _scope25 = nameScope, _scope26 = nameScope, _scope27 = nameScope, _scope28 = nameScope, _scope29 = nameScope,
                _scope30 = nameScope, _scope31 = nameScope, _scope32 = nameScope, _scope33 = nameScope, _scope34 = nameScope, _scope35 = nameScope,
                parentValues = new object[] { freedomTemplate, this },
                root = this,
            };
            freedomTemplate.LoadTemplate = freedomLoader.LoadDataTemplate;
            this.Add("FreedomTemplate", freedomTemplate);

            ci volunteerRunNumberLoader = new ci {
                _scope0 = nameScope, _scope1 = nameScope, _scope2 = nameScope, _scope3 = nameScope, _scope4 = nameScope, _scope5 = nameScope,
                _scope6 = nameScope, _scope7 = nameScope, _scope8 = nameScope, _scope9 = nameScope, _scope10 = nameScope, _scope11 = nameScope,
                _scope12 = nameScope, _scope13 = nameScope, _scope14 = nameScope, _scope15 = nameScope, _scope16 = nameScope, _scope17 = nameScope,
                _scope18 = nameScope, _scope19 = nameScope, _scope20 = nameScope, _scope21 = nameScope, _scope22 = nameScope, _scope23 = nameScope,
                _scope24 = nameScope, _scope25 = nameScope, _scope26 = nameScope, _scope27 = nameScope, _scope28 = nameScope, _scope29 = nameScope,
                _scope30 = nameScope, _scope31 = nameScope, _scope32 = nameScope, _scope33 = nameScope, _scope34 = nameScope, _scope35 = nameScope,
                parentValues = new object[] { volunteerRunNumberTemplate, this },
                root = this,
            };
            volunteerRunNumberTemplate.LoadTemplate = volunteerRunNumberLoader.LoadDataTemplate;
            this.Add("VolunteerRunNumberTemplate", volunteerRunNumberTemplate);

            cj challengeLoader = new cj {
                _scope0 = nameScope, _scope1 = nameScope, _scope2 = nameScope, _scope3 = nameScope, _scope4 = nameScope, _scope5 = nameScope,
                _scope6 = nameScope, _scope7 = nameScope, _scope8 = nameScope, _scope9 = nameScope, _scope10 = nameScope, _scope11 = nameScope,
                _scope12 = nameScope, _scope13 = nameScope, _scope14 = nameScope, _scope15 = nameScope, _scope16 = nameScope, _scope17 = nameScope,
                _scope18 = nameScope, _scope19 = nameScope, _scope20 = nameScope, _scope21 = nameScope, _scope22 = nameScope, _scope23 = nameScope,
                _scope24 = nameScope, _scope25 = nameScope, _scope26 = nameScope, _scope27 = nameScope, _scope28 = nameScope, _scope29 = nameScope,
                _scope30 = nameScope, _scope31 = nameScope, _scope32 = nameScope, _scope33 = nameScope, _scope34 = nameScope, _scope35 = nameScope,
                parentValues = new object[] { challengeTemplate, this },
                root = this,
            };
            challengeTemplate.LoadTemplate = challengeLoader.LoadDataTemplate;
            this.Add("ChallengeTemplate", challengeTemplate);

            ck friendValsanoLoader = new ck {
                _scope0 = nameScope, _scope1 = nameScope, _scope2 = nameScope, _scope3 = nameScope, _scope4 = nameScope, _scope5 = nameScope,
                _scope6 = nameScope, _scope7 = nameScope, _scope8 = nameScope, _scope9 = nameScope, _scope10 = nameScope, _scope11 = nameScope,
                _scope12 = nameScope, _scope13 = nameScope, _scope14 = nameScope, _scope15 = nameScope, _scope16 = nameScope, _scope17 = nameScope,
                _scope18 = nameScope, _scope19 = nameScope, _scope20 = nameScope, _scope21 = nameScope, _scope22 = nameScope, _scope23 = nameScope,
                _scope24 = nameScope, _scope25 = nameScope, _scope26 = nameScope, _scope27 = nameScope, _scope28 = nameScope, _scope29 = nameScope,
                _scope30 = nameScope, _scope31 = nameScope, _scope32 = nameScope, _scope33 = nameScope, _scope34 = nameScope, _scope35 = nameScope,
                parentValues = new object[] { friendValsanoTemplate, this },
                root = this,
            };
            friendValsanoTemplate.LoadTemplate = friendValsanoLoader.LoadDataTemplate;
            this.Add("FriendValsanoTemplate", friendValsanoTemplate);

            cl friendVolunteerLoader = new cl {
                _scope0 = nameScope, _scope1 = nameScope, _scope2 = nameScope, _scope3 = nameScope, _scope4 = nameScope, _scope5 = nameScope,
                _scope6 = nameScope, _scope7 = nameScope, _scope8 = nameScope, _scope9 = nameScope, _scope10 = nameScope, _scope11 = nameScope,
                _scope12 = nameScope, _scope13 = nameScope, _scope14 = nameScope, _scope15 = nameScope, _scope16 = nameScope, _scope17 = nameScope,
                _scope18 = nameScope, _scope19 = nameScope, _scope20 = nameScope, _scope21 = nameScope, _scope22 = nameScope, _scope23 = nameScope,
                _scope24 = nameScope, _scope25 = nameScope, _scope26 = nameScope, _scope27 = nameScope, _scope28 = nameScope, _scope29 = nameScope,
                _scope30 = nameScope, _scope31 = nameScope, _scope32 = nameScope, _scope33 = nameScope, _scope34 = nameScope, _scope35 = nameScope,
                parentValues = new object[] { friendVolunteerTemplate, this },
                root = this,
            };
            friendVolunteerTemplate.LoadTemplate = friendVolunteerLoader.LoadDataTemplate;
            this.Add("FriendVolunteerTemplate", friendVolunteerTemplate);

            cm courseResultLoader = new cm {
                _scope0 = nameScope, _scope1 = nameScope, _scope2 = nameScope, _scope3 = nameScope, _scope4 = nameScope, _scope5 = nameScope,
                _scope6 = nameScope, _scope7 = nameScope, _scope8 = nameScope, _scope9 = nameScope, _scope10 = nameScope, _scope11 = nameScope,
                _scope12 = nameScope, _scope13 = nameScope, _scope14 = nameScope, _scope15 = nameScope, _scope16 = nameScope, _scope17 = nameScope,
                _scope18 = nameScope, _scope19 = nameScope, _scope20 = nameScope, _scope21 = nameScope, _scope22 = nameScope, _scope23 = nameScope,
                _scope24 = nameScope, _scope25 = nameScope, _scope26 = nameScope, _scope27 = nameScope, _scope28 = nameScope, _scope29 = nameScope,
                _scope30 = nameScope, _scope31 = nameScope, _scope32 = nameScope, _scope33 = nameScope, _scope34 = nameScope, _scope35 = nameScope,
                parentValues = new object[] { courseResult, this },
                root = this,
            };
            courseResult.LoadTemplate = courseResultLoader.LoadDataTemplate;
            this.Add("CourseResult", courseResult);

            cn courseVolunteerLoader = new cn {
                _scope0 = nameScope, _scope1 = nameScope, _scope2 = nameScope, _scope3 = nameScope, _scope4 = nameScope, _scope5 = nameScope,
                _scope6 = nameScope, _scope7 = nameScope, _scope8 = nameScope, _scope9 = nameScope, _scope10 = nameScope, _scope11 = nameScope,
                _scope12 = nameScope, _scope13 = nameScope, _scope14 = nameScope, _scope15 = nameScope, _scope16 = nameScope, _scope17 = nameScope,
                _scope18 = nameScope, _scope19 = nameScope, _scope20 = nameScope, _scope21 = nameScope, _scope22 = nameScope, _scope23 = nameScope,
                _scope24 = nameScope, _scope25 = nameScope, _scope26 = nameScope, _scope27 = nameScope, _scope28 = nameScope, _scope29 = nameScope,
                _scope30 = nameScope, _scope31 = nameScope, _scope32 = nameScope, _scope33 = nameScope, _scope34 = nameScope, _scope35 = nameScope,
                parentValues = new object[] { courseVolunteer, this },
                root = this,
            };
            courseVolunteer.LoadTemplate = courseVolunteerLoader.LoadDataTemplate;
            this.Add("CourseVolunteer", courseVolunteer);
        }

        private sealed partial class cd {
            /// <summary>
            /// InitializeComponent fills this with the template being loaded at index 0 and the
            /// owning dictionary at index 1.
            /// </summary>
            internal object[] parentValues;
            /// <summary>
            /// Points back to the dictionary that built this loader, which is the same object as
            /// parentValues[1].
            /// </summary>
            internal __Type682CA0D1527B921A root;
            /// <summary>
            /// InitializeComponent assigns one NameScope instance to all 36 fields, _scope0 through
            /// _scope35, and hands that same instance to every other loader it creates. A name
            /// registered through any of these fields is therefore visible through all of them.
            /// </summary>
            internal global::Microsoft.Maui.Controls.Internals.NameScope _scope0;
            internal global::Microsoft.Maui.Controls.Internals.NameScope _scope1;
            internal global::Microsoft.Maui.Controls.Internals.NameScope _scope2;
            internal global::Microsoft.Maui.Controls.Internals.NameScope _scope3;
            internal global::Microsoft.Maui.Controls.Internals.NameScope _scope4;
            internal global::Microsoft.Maui.Controls.Internals.NameScope _scope5;
            internal global::Microsoft.Maui.Controls.Internals.NameScope _scope6;
            internal global::Microsoft.Maui.Controls.Internals.NameScope _scope7;
            internal global::Microsoft.Maui.Controls.Internals.NameScope _scope8;
            internal global::Microsoft.Maui.Controls.Internals.NameScope _scope9;
            internal global::Microsoft.Maui.Controls.Internals.NameScope _scope10;
            internal global::Microsoft.Maui.Controls.Internals.NameScope _scope11;
            internal global::Microsoft.Maui.Controls.Internals.NameScope _scope12;
            internal global::Microsoft.Maui.Controls.Internals.NameScope _scope13;
            internal global::Microsoft.Maui.Controls.Internals.NameScope _scope14;
            internal global::Microsoft.Maui.Controls.Internals.NameScope _scope15;
            internal global::Microsoft.Maui.Controls.Internals.NameScope _scope16;
            internal global::Microsoft.Maui.Controls.Internals.NameScope _scope17;
            internal global::Microsoft.Maui.Controls.Internals.NameScope _scope18;
            internal global::Microsoft.Maui.Controls.Internals.NameScope _scope19;
            internal global::Microsoft.Maui.Controls.Internals.NameScope _scope20;
            internal global::Microsoft.Maui.Controls.Internals.NameScope _scope21;
            internal global::Microsoft.Maui.Controls.Internals.NameScope _scope22;
            internal global::Microsoft.Maui.Controls.Internals.NameScope _scope23;
            internal global::Microsoft.Maui.Controls.Internals.NameScope _scope24;
            internal global::Microsoft.Maui.Controls.Internals.NameScope _scope25;
            internal global::Microsoft.Maui.Controls.Internals.NameScope _scope26;
            internal global::Microsoft.Maui.Controls.Internals.NameScope _scope27;
            internal global::Microsoft.Maui.Controls.Internals.NameScope _scope28;
            internal global::Microsoft.Maui.Controls.Internals.NameScope _scope29;
            internal global::Microsoft.Maui.Controls.Internals.NameScope _scope30;
            internal global::Microsoft.Maui.Controls.Internals.NameScope _scope31;
            internal global::Microsoft.Maui.Controls.Internals.NameScope _scope32;
            internal global::Microsoft.Maui.Controls.Internals.NameScope _scope33;
            internal global::Microsoft.Maui.Controls.Internals.NameScope _scope34;
            internal global::Microsoft.Maui.Controls.Internals.NameScope _scope35;

            /// <summary>
            /// The constructor is empty, so every field stays null until the object initializer in
            /// InitializeComponent assigns it. An instance made any other way has no scope, parent
            /// values or root.
            /// </summary>
            public cd() {
            }
        }
    }
}
